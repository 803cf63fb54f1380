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
    }
}
