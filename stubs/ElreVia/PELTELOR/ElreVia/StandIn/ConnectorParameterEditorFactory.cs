// Stand-in of the host (IDE core) type ConnectorParameterEditorFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's generic parameter editor of a connector, under the type guid by which connector editor factories of the
    /// parts (034) have it make the editor of a connector they take: a <see cref="ConnectorParameterEditor"/> of the
    /// connector's parameters. The stand-in's device editor takes no generic page for connectors of its own accord, so it
    /// matches no connector itself.
    /// </summary>
    [TypeGuid("{a3038281-adaa-4e84-ab41-76b98e75f28d}")]
    public class ConnectorParameterEditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            return -1;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return connector == null ? null : new ConnectorParameterEditor(paramFilter) { ConnectorId = connector.ConnectorId };
        }
    }
}
