// Stand-in of the host (IDE core) type IConnector10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the connector interface (an explicit connector object of a device is one). (Members are added as parts need them.)</summary>
    public interface IConnector10 : IConnector8
    {
    }
}
