// Stand-in of the host (IDE core) type IDeviceManager9: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Newer face of the device manager. (Members are added as parts need them.)</summary>
    public interface IDeviceManager9 : IDeviceManager
    {
    }
}
