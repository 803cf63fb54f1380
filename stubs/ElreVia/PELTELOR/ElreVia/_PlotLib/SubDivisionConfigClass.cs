// Stand-in of the host (IDE core) type SubDivisionConfigClass: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia._PlotLib
{
    /// <summary>A level of ticks of an axis: distance, size, grid and labels.</summary>
    public class SubDivisionConfigClass
    {
        public float fDistance;
        public float fDivision;
        public int nSize;
        public int nTypeOfLabel;
        public int nLabelAlignmentType;
        public Point pDirection;
        public Pen pPen;
        public Pen pGridPen;
        public bool bGrid;
        public Font fLabelFont;
        public StringFormat sfLabelFormat;
        public SolidBrush bLabelColor;
    }
}
