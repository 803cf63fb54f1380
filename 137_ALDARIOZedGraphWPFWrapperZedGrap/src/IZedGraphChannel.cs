using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace ALDARIO.ZedGraphWPFWrapper.ZedGraphHandling
{
    /// <summary>
    /// Contract for one curve on the chart; raise PropertyChanged when a property changes so the
    /// displayed curve can be updated.
    /// </summary>
    public interface IZedGraphChannel : INotifyPropertyChanged
    {
        /// <summary>Which colour the line should be.</summary>
        Color Colour { get; }

        /// <summary>What the curve of the line should be called.</summary>
        string Name { get; }

        /// <summary>If this should be drawn or not.</summary>
        bool IsVisible { get; }

        /// <summary>
        /// Get the scaled points for this graph line to put into the
        /// DataPoints property of the IPointListEdit of the ZedGraph PointPairList.
        ///
        /// This is mostly just used for the length of the list as we want to use
        /// a much smaller sample than the main time series sample for building the chart.
        ///
        /// Normally you'd say
        /// 
        /// <code>
        /// DataPoints = ScaledDataPoints<br/>
        /// [...]
        /// var dataPointsCount = DataPoints.Count();
        /// </code>
        /// </summary>
        IList ScaledDataPoints { get; }

        /// <summary>Determines if point symbols are shown.</summary>
        bool ShowPointSymbol { get; set; }

        /// <summary>
        /// Determine if this curve is used for the primary or secondary Y axis. A curve
        /// gets added to the ZedGraph Pane with either Pane.AddCurve or Pane.AddY2Curve.
        /// </summary>
        bool UseSecondaryAxis { get; set; }
    }
}
