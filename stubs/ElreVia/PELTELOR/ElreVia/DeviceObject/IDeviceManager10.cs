// Stand-in of the host (IDE core) type IDeviceManager10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Newer face of the device manager. (Members are added as parts need them.)</summary>
    public interface IDeviceManager10 : IDeviceManager9
    {
        /// <summary>Raised after a device was updated (e.g. to another device description).</summary>
        event DeviceEventHandler DeviceUpdated;

        /// <summary>Raised after a device was plugged into a slot.</summary>
        event DeviceEventHandler DevicePlugged;
    }
}
