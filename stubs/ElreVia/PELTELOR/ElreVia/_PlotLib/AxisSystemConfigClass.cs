// Stand-in of the host (IDE core) type AxisSystemConfigClass: a plain replacement so the parts compile and run; not the real host.
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia._PlotLib
{
    /// <summary>The settings of an axis system of the plot control (fields as its callers set them).</summary>
    public class AxisSystemConfigClass
    {
        public Point pDirection = new Point(1, -1);
        public Pen pPen = Pens.Black;
        public Point pPosition;
        /// <summary>The range shown on X (two numbers: minimum, maximum).</summary>
        public object[] XFrontiers = { 0.0, 1.0 };
        public object[] YFrontiers = { 0.0, 1.0 };
        public TypeConverter tcConverterX;
        public TypeConverter tcConverterY;
        public int nPaintArrow;
        public int nArrowSize;
        public Font fDescriptionXFont;
        public Font fDescriptionYFont;
        public string stDescriptionXText;
        public int nDescriptionXStyle;
        public string stDescriptionYText;
        public int nDescriptionYStyle;
        public int nForceFrontiers;
        public SubDivisionConfigClass[] psubX;
        public SubDivisionConfigClass[] psubY;

        public AxisSystemConfigClass Clone()
        {
            return (AxisSystemConfigClass)MemberwiseClone();
        }
    }
}
