// Stand-in of the host (IDE core) type ModuleStatusEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public delegate void ModuleStatusEventHandler(object sender, IModuleStatusEventArgs e);
}
