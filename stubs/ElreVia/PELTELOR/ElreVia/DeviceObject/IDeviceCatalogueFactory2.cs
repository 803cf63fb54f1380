// Stand-in of the host (IDE core) type IDeviceCatalogueFactory2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A catalogue filter that is also told where the catalogue is shown.</summary>
    public interface IDeviceCatalogueFactory2 : IDeviceCatalogueFactory
    {
        bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context);
    }
}
