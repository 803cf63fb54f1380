// Stand-in of the host (IDE core) type ISoftMotionMetricsProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>Gives the motion counts of an application (part 027 implements it).</summary>
    public interface ISoftMotionMetricsProvider
    {
        ISoftMotionMetrics GetMetricsForApplication(Guid gdApp);
    }
}
