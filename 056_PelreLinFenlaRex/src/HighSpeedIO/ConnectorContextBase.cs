/*
 * Implements IConnectorContext for one connector editor by reading the editor's
 * ConnectorEditorFrame and ConnectorId at each call, so nothing is cached between calls. Device,
 * connector and frame lookups yield null when the frame is null. GetAppGuid uses the host device
 * of the connector to find the application to use.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    internal class ConnectorContextBase : PelreLin.FenlaRex.HighSpeedIO.IConnectorContext
    {
        #region Instance Variables
        /// <summary>
        /// Only the editor is stored; its frame and connector id are re-read on every call, so
        /// later changes to them are seen.
        /// </summary>
        private readonly IConnectorEditor _editor;
        #endregion Instance Variables

        #region Constructors and Destructors
        public ConnectorContextBase(IConnectorEditor editor)
        {
            _editor = editor;
        }
        #endregion Constructors and Destructors

        #region IConnectorContext Members
        /// <summary>
        /// Prefers the IoApplication from the connector host's driver info, then the primary
        /// project's ActiveApplication, and returns Guid.Empty when neither yields a value.
        /// </summary>
        public Guid GetAppGuid()
        {
            Guid appGuid = Guid.Empty;
            // first see if we have an I/O application specified for the device
            IMetaObject devObj = GetHost();
            if (null != devObj)
            {
                IDeviceObject2 dev = devObj.Object as IDeviceObject2;
                if (null != dev)
                {
                    appGuid = (dev.DriverInfo as IDriverInfo2).IoApplication;
                }
            }

            // if that doesn't pan out then use the active application of the primary project
            if (appGuid == Guid.Empty)
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (null != primaryProject)
                    appGuid = primaryProject.ActiveApplication;
            }

            return appGuid;
        }

        public IDeviceObject GetDevice(bool bToModify)
        {
            // The null-conditional makes this return null when the editor has no frame yet.
            return _editor.ConnectorEditorFrame?.GetAssociatedDeviceObject(bToModify);
        }

        public IConnector3 GetConnector(bool bToModify)
        {
            // Returns null either when there is no frame or when the connector found is not an
            // IConnector3.
            return _editor.ConnectorEditorFrame?.GetConnector(_editor.ConnectorId, bToModify) as IConnector3;
        }

        public IConnectorEditorFrame GetConnectorEditorFrame()
        {
            return _editor.ConnectorEditorFrame;
        }
        #endregion IConnectorContext Members

        private IMetaObject GetHost()
        {
            // Read-only access (false) is enough since the host is only inspected, not changed.
            IConnector3 connector = GetConnector(false);
            return connector?.GetHost()?.MetaObject;
        }
    }
}
