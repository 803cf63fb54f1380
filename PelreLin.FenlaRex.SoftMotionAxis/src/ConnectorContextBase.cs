// Written for this build: the connector context 065's axis editors give their pages (not shipped with 065; 058 and 046 each
// have their own internal one): the edited device and connector through the editor's frame, the I/O application of the
// device's host, and the device above the edited one.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal class ConnectorContextBase : IConnectorContext
    {
        private readonly IConnectorEditor _editor;
        private IDeviceObjectProvider _parentDevObjProvider;

        public ConnectorContextBase(IConnectorEditor editor)
        {
            _editor = editor;
        }

        public Guid GetAppGuid()
        {
            var host = GetConnector(false)?.GetHost() as IDeviceObject2;
            return host?.DriverInfo is IDriverInfo2 driverInfo ? driverInfo.IoApplication : Guid.Empty;
        }

        public IDeviceObject GetDevice(bool bToModify = false)
        {
            return _editor.ConnectorEditorFrame?.GetAssociatedDeviceObject(bToModify);
        }

        public IConnector3 GetConnector(bool bToModify)
        {
            return _editor.ConnectorEditorFrame?.GetConnector(_editor.ConnectorId, bToModify) as IConnector3;
        }

        public IConnectorEditorFrame GetConnectorEditorFrame()
        {
            return _editor.ConnectorEditorFrame;
        }

        /// <summary>The device above the edited one (null when it has none); built once.</summary>
        public IDeviceObjectProvider ParentDevObjProvider
        {
            get
            {
                if (_parentDevObjProvider == null)
                {
                    var metaObject = GetDevice(false)?.MetaObject;
                    if (metaObject != null)
                    {
                        Guid parentGuid = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid).ParentObjectGuid;
                        if (parentGuid != Guid.Empty)
                        {
                            _parentDevObjProvider = new DeviceObjectProvider(metaObject.ProjectHandle, parentGuid);
                        }
                    }
                }
                return _parentDevObjProvider;
            }
        }
    }
}
