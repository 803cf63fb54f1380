/*
 * Collects download URLs from every registered provider, treating a null result as empty. It drops
 * null entries and entries without a URL, and keeps only the first entry for each URL.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceRepository
{
    internal static class DeviceDownloadUrlProvider
    {
        public static IDevicesDownloadInfo[] GetDownloadUrls(IDeviceIdentification deviceIdentification, IDeviceInfo devInfo)
        {
            return APEnvironment.DeviceDownloadUrlProviders
                .SelectMany(p => p.GetDownloadUrls(deviceIdentification, devInfo) ?? new IDevicesDownloadInfo[0])
                .Where(i => i != null && i.DownloadUrl != null)
                .Distinct(new DeviceDownloadInfoComparer())
                .ToArray();
        }
    }
}
