// Stand-in of the host (IDE core) type IDeviceRepository2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device repository interface.</summary>
    public interface IDeviceRepository2 : IDeviceRepository
    {
    }
}
