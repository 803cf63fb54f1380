// Stand-in of the host (IDE core): IOnlineDevice17.OperatingMode as an extension member (the interface has implementers in the repository without it).
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The operating mode of a controller: a device that tells it (an <see cref="IOperatingModeDevice"/>) gives its own; else unknown.</summary>
    public static class OnlineDeviceOperatingModes
    {
        extension(IOnlineDevice17 device)
        {
            public DeviceOperatingMode OperatingMode
            {
                get { return (device as IOperatingModeDevice)?.OperatingMode ?? DeviceOperatingMode.DOM_UNKNOWN; }
            }
        }
    }
}
