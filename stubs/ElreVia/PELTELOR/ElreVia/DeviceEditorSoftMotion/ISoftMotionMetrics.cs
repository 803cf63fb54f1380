// Stand-in of the host (IDE core) type ISoftMotionMetrics: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>The motion instances of one application (their instance paths) and their counts.</summary>
    public interface ISoftMotionMetrics
    {
        IEnumerable<string> RealAxes { get; }
        IEnumerable<string> VirtualAxes { get; }
        IEnumerable<string> CNCInterpolators { get; }
        IEnumerable<string> AxisGroups { get; }

        int NumRealAxes { get; }
        int NumVirtualAxes { get; }
        int NumCNCInterpolators { get; }
        int NumAxisGroups { get; }
        int NumAxes { get; }
        int NumAxisGroupsAndCNCInterpolators { get; }
    }
}
