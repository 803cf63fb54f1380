// Written for this build: the plot library's line and point types of a graph.
namespace PELTELOR.ElreVia.FPlot
{
    public static class PlotConfig
    {
        public enum ELineType
        {
            Fine = 0,
            Coarse = 1,
            None = 2
        }

        public enum EPointType
        {
            None = 0,
            Small = 1,
            Large = 2
        }
    }
}
