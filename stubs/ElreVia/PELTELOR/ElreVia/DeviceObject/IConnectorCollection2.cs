// Stand-in of the host (IDE core) type IConnectorCollection2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnectorCollection2 : IConnectorCollection
    {
        /// <summary>The connector with the id; null when there is none.</summary>
        IConnector GetById(int nConnectorId);
    }
}
