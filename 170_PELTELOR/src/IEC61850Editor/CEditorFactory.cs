/*
 * Offers an IEC61850ConnectorEditor for connectors of one module type: GetMatch scores a connector
 * by its ModuleType, and Create builds the editor from the connector.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Forms;

namespace IEC61850Editor
{
 	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("25E62823-5A57-49DE-857E-1CF083CC69E2")]
 	internal class CEditorFactory : PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFactory
    {
        /// <summary>
        /// The only module type GetMatch accepts.
        /// </summary>
        int _nConnectorID = 512;

        #region IConnectorEditorFactory Member

        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditor Create(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector, PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate paramFilter)
             {
                 return new IEC61850ConnectorEditor(connector);
             }

        public int GetMatch(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            // Only an exact match scores: ModuleType 512 gives 100, and any other value, such as
            // 513, gives -1.
            if (connector.ModuleType == _nConnectorID)
                return 100;
            else
                return -1;			
        }

        #endregion
    }
}
