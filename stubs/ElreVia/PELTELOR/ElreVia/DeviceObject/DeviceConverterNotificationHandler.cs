// Stand-in of the host (IDE core) type DeviceConverterNotificationHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Receives a notification of a device description converter.</summary>
    public delegate void DeviceConverterNotificationHandler(object sender, DeviceConverterNotificationEventArgs e);
}
