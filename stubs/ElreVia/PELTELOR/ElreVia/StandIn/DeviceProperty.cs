// Stand-in of the host (IDE core) type DeviceProperty: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The device property of a device's stub.</summary>
    internal class DeviceProperty : IDeviceProperty
    {
        public DeviceProperty(IDeviceIdentification identification)
        {
            DeviceIdentification = identification;
        }

        public IDeviceIdentification DeviceIdentification { get; }
    }
}
