/*
 * Builds a connector context around a connector editor, resolving the editor frame, the device and
 * connector being edited, and the I/O application guid of the hosting device. Every lookup goes
 * through the editor's current ConnectorEditorFrame and yields null when no frame is attached. The
 * guid lookup walks from connector to host meta object, then to the device object and its driver
 * info.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A
{
    internal class ConnectorContextBase : IConnectorContext
    {
        private readonly IConnectorEditor _editor;

        #region Constructor

        public ConnectorContextBase(IConnectorEditor editor)
        {
            _editor = editor;
        }

        #endregion

        public Guid GetAppGuid()
        {
            // Stays Guid.Empty when the connector has no host meta object or the host object is
            // not an IDeviceObject2.
            Guid guid = Guid.Empty;
            IMetaObject host = this.GetHost();

            if (host != null)
            {
                var deviceObject = host.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject2;
                if (deviceObject != null)
                {
                    guid = (deviceObject.DriverInfo as PELTELOR.ElreVia.DeviceObject.IDriverInfo2).IoApplication;
                }
            }
            
            return guid;
        }

        public PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDevice(bool bToModify)
        {
            
            // No frame is attached yet, so there is nothing to resolve the device from.
            if (_editor.ConnectorEditorFrame == null)
            {
                return null;
            }
            return _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(bToModify);
        }

        public PELTELOR.ElreVia.DeviceObject.IConnector3 GetConnector(bool bToModify)
        {
            if (_editor.ConnectorEditorFrame == null)
            {
                return null;
            }
            // The 'as' cast gives null for a connector that does not implement IConnector3, the
            // same result as a missing frame.
            return _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, bToModify) as PELTELOR.ElreVia.DeviceObject.IConnector3;
        }

        public IConnectorEditorFrame GetConnectorEditorFrame()
        {
            return _editor.ConnectorEditorFrame;
        }
        
        /// <summary>
        /// Reads the connector without requesting modification, and the null-conditionals pass null
        /// on when the connector or its host is missing.
        /// </summary>
        private IMetaObject GetHost()
        {
            var connector = this.GetConnector(false);
            return connector?.GetHost()?.MetaObject;
        }
    }
}
