// Stand-in of the host (IDE core) type IDeviceController2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Second face of the device controller (the runtime state of the devices of a logged-in controller).</summary>
    public interface IDeviceController2 : IDeviceController
    {
    }
}
