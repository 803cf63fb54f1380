// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;

namespace Fdt.Frame.ImportExport
{
    /// <summary>A channel of an exported DTM and the exported DTMs below it.</summary>
    public class ChannelNode
    {
        public string ChannelId { get; set; }

        public List<DtmNode> Children { get; set; } = new List<DtmNode>();
    }
}
