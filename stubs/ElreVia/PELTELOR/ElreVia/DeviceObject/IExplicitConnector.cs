// Stand-in of the host (IDE core) type IExplicitConnector: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A connector that stands as an object of its own in the device tree.</summary>
    public interface IExplicitConnector : IObject, IConnector
    {
    }
}
