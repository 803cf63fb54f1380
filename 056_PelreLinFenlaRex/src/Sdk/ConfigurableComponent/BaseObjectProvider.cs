/*
 * Supplies device objects for parameter access, either through the base lookup by project handle
 * and object GUID or, for the connector editor, from the editor frame's associated object. When a
 * frame is given, read and modify requests ignore the identifier and ask the frame for its object
 * with a modify flag of false or true; without one they fall back to the base.
 * DeviceObjectProvider only forwards its arguments to the base, with keepDevObj defaulting to
 * false.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class ConnectorEditorObjectProvider: BaseObjectProvider, IConnectorEditorObjectProvider
    {
        private IConnectorEditorFrame _connectorEditorFrame;
        public ConnectorEditorObjectProvider(int projectHandle, Guid devObjGuid, IConnectorEditorFrame connectorEditorFrame) : base(projectHandle, devObjGuid, false)
        {
            _connectorEditorFrame = connectorEditorFrame;
        }

        public override IDeviceObject GetDeviceObjectToRead(string identifier, bool refresh)
        {
            if (_connectorEditorFrame == null) {
                return base.GetDeviceObjectToRead(identifier, refresh);
            }
            return _connectorEditorFrame.GetAssociatedDeviceObject(false);
        }

        public override IDeviceObject GetDeviceObjectToModify(string identifier)
        {
            if (_connectorEditorFrame == null) {
                return base.GetDeviceObjectToModify(identifier);
            }
            return _connectorEditorFrame.GetAssociatedDeviceObject(true);
        }

        /// <summary>
        /// Unlike the two getters above, this has no base fallback, so it needs a non-null frame.
        /// </summary>
        public IConnector GetConnector(int connectorId, bool bModify) {
            return _connectorEditorFrame.GetConnector(connectorId, bModify);
        }
    }

    public class DeviceObjectProvider : BaseObjectProvider
    {
        public DeviceObjectProvider(int projectHandle, Guid devObjGuid, bool keepDevObj = false) : base(projectHandle, devObjGuid, keepDevObj)
        {
        }
    }
}
