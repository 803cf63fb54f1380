// Stand-in of the host (IDE core) type IDeviceDescription7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device description interface; part 176's descriptions implement it.</summary>
    public interface IDeviceDescription7 : IDeviceDescription6
    {
    }
}
