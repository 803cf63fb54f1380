// Written for this build: the colours of a plot's diagram and the scaling of an axis, as the plot takes them.
using System.Drawing;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.FPlot
{
    public class DiagramConfig
    {
        public DiagramConfig(Color bgColor, Color bgColorSel)
        {
            BgColor = bgColor;
            BgColorSel = bgColorSel;
        }

        public Color BgColor { get; }

        public Color BgColorSel { get; }
    }

    public class AxisConfig
    {
        public EAxisScaleMode Mode { get; set; }

        public double Min { get; set; }

        public double Max { get; set; }

        public double Range { get; set; }

        public bool FixedTickSpacing { get; set; }

        public static AxisConfig From(IAxisSettings settings)
        {
            return new AxisConfig
            {
                Mode = settings.Mode,
                Min = settings.MinVal,
                Max = settings.MaxVal,
                Range = settings.Range,
                FixedTickSpacing = (settings as IAxisSettings2)?.TickMarkFixedSpacing ?? false
            };
        }
    }
}
