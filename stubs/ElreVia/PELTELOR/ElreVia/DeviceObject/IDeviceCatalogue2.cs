// Stand-in of the host (IDE core) type IDeviceCatalogue2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A device catalogue view that reports a double click on a device.</summary>
    public interface IDeviceCatalogue2 : IDeviceCatalogue
    {
        event EventHandler CatalogueTreeDoubleClick;
    }
}
