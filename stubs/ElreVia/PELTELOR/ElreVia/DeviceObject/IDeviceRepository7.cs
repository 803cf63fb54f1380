// Stand-in of the host (IDE core) type IDeviceRepository7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceRepository7 : IDeviceRepository3
    {
        /// <summary>The installed description of the device, or null.</summary>
        IDeviceDescription GetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId);
    }
}
