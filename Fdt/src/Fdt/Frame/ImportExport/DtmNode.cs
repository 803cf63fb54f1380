// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;
using Fdt.Dtm;

namespace Fdt.Frame.ImportExport
{
    /// <summary>
    /// The exported data of a DTM (to be imported again): its type, its data set and the DTMs below its channels.
    /// Serialized by its public properties (the concrete node types are known types).
    /// </summary>
    public abstract class DtmNode
    {
        /// <summary>The id the DTM had in its project.</summary>
        public string NodeId { get; set; }

        /// <summary>The label the DTM's user interface showed (its tag).</summary>
        public string DtmSystemGuiLabel { get; set; }

        public TypeInfo TypeInfo { get; set; }

        /// <summary>The DTM's data set.</summary>
        public byte[] DataSet { get; set; }

        /// <summary>The channels of the DTM with the DTMs below them.</summary>
        public List<ChannelNode> ChannelNodes { get; set; } = new List<ChannelNode>();
    }
}
