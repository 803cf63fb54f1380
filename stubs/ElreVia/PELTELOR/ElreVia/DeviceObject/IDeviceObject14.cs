// Stand-in of the host (IDE core) type IDeviceObject14: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device interface. (Members are added as parts need them.)</summary>
    public interface IDeviceObject14 : IDeviceObject13
    {
    }
}
