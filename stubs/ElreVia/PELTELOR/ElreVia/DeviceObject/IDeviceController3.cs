// Stand-in of the host (IDE core) type IDeviceController3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Third face of the device controller (050's diagnosis reads the module status through it; no members of its own are used yet).</summary>
    public interface IDeviceController3 : IDeviceController2
    {
    }
}
