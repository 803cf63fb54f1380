// Stand-in of the host (IDE core) type IPrintContext: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>The page a print painter prints on.</summary>
    public interface IPrintContext
    {
        Graphics Graphics { get; }
        /// <summary>The part of the page left for this painter.</summary>
        Rectangle ThisPageRect { get; }
        /// <summary>The whole printable area of a page.</summary>
        Rectangle FullPageRect { get; }
    }
}
