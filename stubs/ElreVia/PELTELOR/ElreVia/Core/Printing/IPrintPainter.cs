// Stand-in of the host (IDE core) type IPrintPainter: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>Prints content page by page.</summary>
    public interface IPrintPainter
    {
        /// <summary>Prints the next page into the rectangle; true while further pages are left.</summary>
        bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight);
    }
}
