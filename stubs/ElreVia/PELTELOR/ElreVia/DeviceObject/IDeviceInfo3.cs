// Stand-in of the host (IDE core) type IDeviceInfo3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device information; implemented by part 176.</summary>
    public interface IDeviceInfo3 : IDeviceInfo2
    {
    }
}
