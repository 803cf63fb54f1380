// Stand-in of the host (IDE core) type ParameterChangedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs e);
}
