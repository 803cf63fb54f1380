// Written for this build: a scaler of the plot library that asks its owner for each axis' interval and tick spacing.
namespace PELTELOR.ElreVia.FPlot
{
    public delegate Interval IntervalCallback(PlotAxis axis);

    public delegate bool FixedSpacingCallback(PlotAxis axis);

    /// <summary>Scales the plot's axes by calling back on each query, so it follows its owner's settings.</summary>
    public class FixedScaler
    {
        readonly IntervalCallback _getT, _getY;
        readonly FixedSpacingCallback _getTFixed, _getYFixed;

        public FixedScaler(IntervalCallback getTInterval, IntervalCallback getYInterval, FixedSpacingCallback getTFixedSpacing, FixedSpacingCallback getYFixedSpacing)
        {
            _getT = getTInterval;
            _getY = getYInterval;
            _getTFixed = getTFixedSpacing;
            _getYFixed = getYFixedSpacing;
        }

        public Interval GetInterval(PlotAxis axis)
        {
            return axis.IsTimeAxis ? _getT(axis) : _getY(axis);
        }

        public bool HasFixedSpacing(PlotAxis axis)
        {
            return axis.IsTimeAxis ? _getTFixed(axis) : _getYFixed(axis);
        }
    }
}
