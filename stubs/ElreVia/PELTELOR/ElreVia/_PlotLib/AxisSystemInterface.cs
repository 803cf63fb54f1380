// Stand-in of the host (IDE core) type AxisSystemInterface: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia._PlotLib
{
    /// <summary>An axis system of the plot control.</summary>
    public interface AxisSystemInterface
    {
        AxisSystemConfigClass GetProperties();

        void EditProperties(AxisSystemConfigClass config);

        /// <summary>The range shown: minimum X, maximum X (with bY: the Y range).</summary>
        object[] GetViewPort(bool bY);

        /// <summary>Shows the X range given; gives the ranges now shown (minima, maxima).</summary>
        void SetViewPort(object[] newRange, object[] currentRange, out object[] newMin, out object[] newMax);
    }
}
