// Stand-in of the host (IDE core) type IConnector: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A connector of a device (the point where child devices or a fieldbus attach).</summary>
    public interface IConnector
    {
    }
}
