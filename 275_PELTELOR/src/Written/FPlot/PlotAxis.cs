// Written for this build: an axis of a plot of the plot library.
namespace PELTELOR.ElreVia.FPlot
{
    public class PlotAxis
    {
        public PlotAxis(bool bTimeAxis)
        {
            IsTimeAxis = bTimeAxis;
        }

        public bool IsTimeAxis { get; }
    }
}
