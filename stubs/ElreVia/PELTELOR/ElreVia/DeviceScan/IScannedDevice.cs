// Stand-in of the host (IDE core) type IScannedDevice: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A device found on the network by a device scan.</summary>
    public interface IScannedDevice
    {
    }
}
