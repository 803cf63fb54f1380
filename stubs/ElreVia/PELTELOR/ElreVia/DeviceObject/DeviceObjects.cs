// Stand-in of the host (IDE core) type DeviceObjects: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Members of the host's device interfaces that the stand-in's interfaces leave out (a test double of part 230 implements ISlotDeviceObject).</summary>
    public static class DeviceObjects
    {
        extension(ISlotDeviceObject slot)
        {
            /// <summary>The device plugged into the slot (<see cref="ISlotDeviceObject2.GetDeviceObject"/>); null when the slot is empty or tells none.</summary>
            public IDeviceObject GetDeviceObject()
            {
                var slot2 = slot as ISlotDeviceObject2;
                return slot2 == null ? null : slot2.GetDeviceObject();
            }
        }
    }
}
