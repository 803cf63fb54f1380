/*
 * Two download infos are equal when their DownloadUrl values are equal, so LINQ Distinct with this
 * comparer keeps one entry per URL.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    class DeviceDownloadInfoComparer : IEqualityComparer<IDevicesDownloadInfo>
    {
        public bool Equals(IDevicesDownloadInfo x, IDevicesDownloadInfo y)
        {
            return x.DownloadUrl.Equals(y.DownloadUrl);
        }

        public int GetHashCode(IDevicesDownloadInfo obj)
        {
            return obj.DownloadUrl.GetHashCode();
        }
    }
}
