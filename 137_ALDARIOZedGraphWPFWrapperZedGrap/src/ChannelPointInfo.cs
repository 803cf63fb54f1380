// Written for this build: the first commit uses this type in ZedGraphHandler and ZedBarHandler but lacks its file.
using ZedGraph;

namespace ALDARIO.ZedGraphWPFWrapper.ZedGraphHandling
{
    /// <summary>
    /// A point added to a channel, queued until the chart handler draws it on that channel's curve.
    /// </summary>
    internal class ChannelPointInfo
    {
        public IZedGraphChannel Channel { get; set; }

        public PointPair Data { get; set; }
    }
}
