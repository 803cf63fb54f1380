// Stand-in of the host (IDE core) type ICFCElement: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>An element of a CFC implementation (box, input, output, ...) with its pins and texts.</summary>
    public interface ICFCElement : ICFCItem
    {
        /// <summary>The input pins (ICFCPin).</summary>
        IList Inputs { get; }

        /// <summary>The output pins (ICFCPin).</summary>
        IList Outputs { get; }

        /// <summary>The texts (ICFCText): those of the inputs, of the outputs, then the element's name and instance.</summary>
        IList Texts { get; }

        /// <summary>Whether the box has the EN input and ENO output.</summary>
        bool EnEno { get; }

        /// <summary>How the element is called (in the order of the data flow).</summary>
        KindOfCall KindOfCall { get; set; }
    }
}
