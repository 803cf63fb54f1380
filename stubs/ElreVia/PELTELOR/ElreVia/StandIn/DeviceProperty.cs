// Stand-in of the host (IDE core) type DeviceProperty: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The device property of a device's stub (under the host's type guid of the device property, which the parts
    /// ask a stub for: 044 finds a device's children and siblings by it).</summary>
    [Core.Components.TypeGuid("{cdadfc2b-8598-4621-ad56-5b1df7db910f}")]
    internal class DeviceProperty : IDeviceProperty
    {
        public DeviceProperty(IDeviceIdentification identification)
        {
            DeviceIdentification = identification;
        }

        public IDeviceIdentification DeviceIdentification { get; }
    }
}
