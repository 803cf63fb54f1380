// Stand-in of the host (IDE core) type PlotGraph: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia._PlotLib
{
    /// <summary>A graph of the plot control: its points in an axis system.</summary>
    public class PlotGraph
    {
        public PlotGraph(AxisSystemInterface axis, GraphTypeConfigClass config)
        {
            Axis = axis;
            Config = config ?? new GraphTypeConfigClass();
        }

        public AxisSystemInterface Axis { get; }

        public GraphTypeConfigClass Config { get; }

        public readonly List<double> Xs = new List<double>();

        public readonly List<double> Ys = new List<double>();

        /// <summary>Takes the settings again after the axis changed (the stand-in draws from its settings each time).</summary>
        public void RestoreConfig()
        {
        }
    }
}
