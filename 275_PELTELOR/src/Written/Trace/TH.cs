// Written for this build: the trace plug-in's graph-type helper (line and point type packed into one int).
using PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>A signal's graph type holds the line type in its low byte and the point type in the next byte.</summary>
    internal static class TH
    {
        internal static int CvtToGraphType(PlotConfig.ELineType eLineType, PlotConfig.EPointType ePointType)
        {
            return ((int)eLineType & 0xFF) | (((int)ePointType & 0xFF) << 8);
        }

        internal static PlotConfig.ELineType CvtToLineType(int nGraphType)
        {
            return (PlotConfig.ELineType)(nGraphType & 0xFF);
        }

        internal static PlotConfig.EPointType CvtToPointType(int nGraphType)
        {
            return (PlotConfig.EPointType)((nGraphType >> 8) & 0xFF);
        }
    }
}
