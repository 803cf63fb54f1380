// Stand-in of the host (IDE core) type IDeviceCatalogueFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A plug-in asked, for each device of the catalogue offered below an object, whether to hide
    /// it; true when it decided.
    /// </summary>
    public interface IDeviceCatalogueFactory
    {
        bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice);
    }
}
