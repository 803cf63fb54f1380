// Stand-in half of the host's device object plug-in (type DeviceObjectBase): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The base of the device-like objects of the device tree.</summary>
    public abstract class DeviceObjectBase
    {
    }
}
