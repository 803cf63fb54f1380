// Stand-in of the host (IDE core) type IDeviceManager2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The device manager with the host's dialog that adds a device (of the catalogue, filtered) below a target.</summary>
    public interface IDeviceManager2 : IDeviceManager
    {
        ICreateDeviceDialog GetCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter filter);
    }
}
