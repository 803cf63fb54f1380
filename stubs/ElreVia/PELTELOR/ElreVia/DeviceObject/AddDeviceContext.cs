// Stand-in of the host (IDE core) type AddDeviceContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Where the device catalogue is shown. (Members are added as parts need them.)</summary>
    public enum AddDeviceContext
    {
        AddDevice,
        RepositoryManager,
        AddModule,
        AddMultiModule,
        AddProxyModule,
        Replace
    }
}
