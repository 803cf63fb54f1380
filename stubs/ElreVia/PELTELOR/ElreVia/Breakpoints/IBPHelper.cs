// Stand-in of the host (IDE core) type IBPHelper: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>Paints breakpoint markers.</summary>
    public interface IBPHelper
    {
        void PaintBreakpoint(IBP breakpoint, Graphics g, Rectangle rect);
    }
}
