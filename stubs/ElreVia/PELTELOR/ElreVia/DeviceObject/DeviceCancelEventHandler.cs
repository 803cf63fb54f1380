// Stand-in of the host (IDE core) type DeviceCancelEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public delegate void DeviceCancelEventHandler(object sender, DeviceCancelEventArgs e);
}
