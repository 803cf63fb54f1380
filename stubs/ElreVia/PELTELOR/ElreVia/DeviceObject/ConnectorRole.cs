// Stand-in of the host (IDE core) type ConnectorRole: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Whether a connector takes children (parent) or plugs into a parent (child).</summary>
    public enum ConnectorRole
    {
        Parent,
        Child,
        Master,
        Slave
    }
}
