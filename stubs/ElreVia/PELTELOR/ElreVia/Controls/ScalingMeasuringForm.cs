// Stand-in of the host (IDE core) type ScalingMeasuringForm: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls
{
    /// <summary>The factors by which the screen's resolution scales the layouts (the stand-in: none, 1 by 1).</summary>
    public static class ScalingMeasuringForm
    {
        public static SizeF ScalingFactors
        {
            get { return new SizeF(1f, 1f); }
        }
    }
}
