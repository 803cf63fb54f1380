// Written for this build: the first commit uses this type in ZedGraphHandler and ZedBarHandler but lacks its file.
using System.Collections.Generic;
using ZedGraph;

namespace ALDARIO.ZedGraphWPFWrapper.ZedGraphHandling
{
    /// <summary>
    /// The points of one curve, built from a channel's scaled points. Editable, so a curve can
    /// append points to it later (CurveItem.AddPoint needs an IPointListEdit).
    /// </summary>
    internal class PointList : PointPairList
    {
        public PointList(IEnumerable<PointPair> points)
        {
            AddRange(points);
        }
    }
}
