// Stand-in of the host (IDE core) type IDevicesDownloadInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Where a device description can be downloaded from.</summary>
    public interface IDevicesDownloadInfo
    {
        Uri DownloadUrl { get; }
    }
}
