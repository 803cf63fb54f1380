// Stand-in of the host (IDE core) type DeviceManagerBufferFilter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Whether a device belongs to a device buffer.</summary>
    public delegate bool DeviceManagerBufferFilter(IDeviceManagerInfo deviceInfo);
}
