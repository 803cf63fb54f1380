// Stand-in of the host (IDE core): a controller connection that tells its operating mode (read through IOnlineDevice17.OperatingMode).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOperatingModeDevice
    {
        DeviceOperatingMode OperatingMode { get; }
    }
}
