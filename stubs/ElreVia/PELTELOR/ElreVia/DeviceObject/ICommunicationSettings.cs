// Stand-in of the host (IDE core) type ICommunicationSettings: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>How a device object is reached (its gateway, its address).</summary>
    public interface ICommunicationSettings
    {
        /// <summary>The device's address on its gateway, or null.</summary>
        PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; set; }

        /// <summary>The gateway the device is reached through (Guid.Empty: none set).</summary>
        System.Guid Gateway { get; set; }
    }
}
