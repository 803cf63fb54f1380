// Stand-in of the host (IDE core) type ISlotDeviceObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A slot of a device that holds a plugged device.</summary>
    public interface ISlotDeviceObject : IDeviceObject
    {
    }
}
