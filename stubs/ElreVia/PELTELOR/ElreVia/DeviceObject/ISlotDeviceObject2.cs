// Stand-in of the host (IDE core) type ISlotDeviceObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the slot interface. (Its member is not on ISlotDeviceObject because a test double of part 230 implements that one.)</summary>
    public interface ISlotDeviceObject2 : ISlotDeviceObject
    {
        /// <summary>The device plugged into the slot; null when the slot is empty.</summary>
        IDeviceObject GetDeviceObject();
    }
}
