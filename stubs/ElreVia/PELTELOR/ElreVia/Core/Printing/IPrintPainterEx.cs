// Stand-in of the host (IDE core) type IPrintPainterEx: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>Prints an object page by page (with the page's context).</summary>
    public interface IPrintPainterEx
    {
        /// <summary>Prints the next part; true when more pages follow.</summary>
        bool PrintPage(IPrintContext ctx, out int nConsumedHeight);
    }
}
