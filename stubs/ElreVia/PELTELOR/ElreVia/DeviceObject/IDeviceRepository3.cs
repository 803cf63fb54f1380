// Stand-in of the host (IDE core) type IDeviceRepository3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Newer face of the device repository.</summary>
    public interface IDeviceRepository3 : IDeviceRepository2
    {
    }
}
