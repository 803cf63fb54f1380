// Stand-in of the host (IDE core) type IDeviceObject8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device interface. (Members are added as parts need them.)</summary>
    public interface IDeviceObject8 : IDeviceObject7
    {
        /// <summary>Takes the device plugged into a slot of this device out of it (the slot stays, empty).</summary>
        void UnplugDeviceFromSlot(System.Guid slotObjectGuid);

        /// <summary>Plugs the device into the slot object (a device node of the project) and gives the slot that name.</summary>
        void PlugDevice(System.Guid slotObjectGuid, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId, string stName);
    }
}
