// Stand-in of the host (IDE core) type ICustomSelectDeviceServiceProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A plug-in that offers its own select-device service in place of the host's.</summary>
    public interface ICustomSelectDeviceServiceProvider
    {
        ISelectDeviceService GetCustomSelectDeviceService();
    }
}
