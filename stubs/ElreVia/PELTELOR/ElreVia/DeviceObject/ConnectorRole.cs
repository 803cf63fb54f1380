// Stand-in of the host (IDE core) type ConnectorRole: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Whether a connector takes children (parent) or plugs into a parent (child).</summary>
    public enum ConnectorRole
    {
        Parent,
        Child,
        Master,
        Slave,
        // The name 219 uses (added for this build): the connector of an I/O module.
        IoConnector,
        /// <summary>The names 161 uses: a connector that takes children (the server of a backplane), one that plugs into a parent (its client).</summary>
        Server = Parent,
        Client = Child,
        // Names 029 uses for the connector to the devices below (a master's) and to the device above (a slave's).
        MasterConnector = Parent,
        SlaveConnector = Child,
        // A name 261 uses (added for this build).
        ChildRole = Child,
        // A name 075 uses (added for this build).
        PARENT = Parent
    }
}
