// Stand-in of the host (IDE core) type DeviceEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Handles an event of a device object.</summary>
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
}
