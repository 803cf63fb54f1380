// Stand-in of the host (IDE core) type IConnectorCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The connectors of a device. Implemented by part 176 (ConnectorList): a member added here must be there too.</summary>
    public interface IConnectorCollection : ICollection
    {
        IConnector this[int nIndex] { get; }
    }
}
