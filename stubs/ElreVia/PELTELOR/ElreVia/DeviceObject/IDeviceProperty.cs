// Stand-in of the host (IDE core) type IDeviceProperty: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The property of a device's stub: the device's identification, readable without loading the device.</summary>
    public interface IDeviceProperty : IObjectProperty
    {
        IDeviceIdentification DeviceIdentification { get; }
    }
}
