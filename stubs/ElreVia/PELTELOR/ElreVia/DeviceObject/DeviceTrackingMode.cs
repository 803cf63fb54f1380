// Stand-in of the host (IDE core) type DeviceTrackingMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>How a device's communication settings find its controller again.</summary>
    public enum DeviceTrackingMode
    {
        default_value,
        RuntimeIdentification,
        StaticAddress,
        IPAdressTCP,
        DNSNameTCP,
        IPAddress,
        Trusted,
        Volatile,
        // 218 (redundancy communication page): whether a controller is tracked, and by IP address or by name.
        Disabled = 100,
        Enabled = 101,
        IP = 102,
        Name = 103,
    }
}
