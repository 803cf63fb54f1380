// Stand-in of the host (IDE core) type IDeviceDownloadUrlProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Names the download locations of a device description (plug-ins found by the host by type).</summary>
    public interface IDeviceDownloadUrlProvider
    {
        IDevicesDownloadInfo[] GetDownloadUrls(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo);
    }
}
