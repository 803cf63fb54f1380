// Stand-in of the host (IDE core) type ISoftMotionDisableHook: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SoftMotion
{
    /// <summary>A plug-in hook that tells the motion plug-in a device's drives can't be used as motion axes.</summary>
    public interface ISoftMotionDisableHook
    {
        bool IsSoftMotionDisabled(IDeviceObject5 dev);
    }
}
