// Stand-in of the host (IDE core) type GraphTypeConfigClass: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia._PlotLib
{
    /// <summary>How a graph is drawn: its pen and its type (2: lines between the points; others: a mark at each point).</summary>
    public class GraphTypeConfigClass
    {
        public Pen pPen;
        public int nType;
    }
}
