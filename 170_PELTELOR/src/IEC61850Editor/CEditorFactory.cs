using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using System.Windows.Forms;

namespace IEC61850Editor
{
 	[_3S.ElreVia.Core.Components.TypeGuidAttribute("25E62823-5A57-49DE-857E-1CF083CC69E2")]
 	internal class CEditorFactory : _3S.ElreVia.DeviceEditor.IConnectorEditorFactory
    {
        /// <summary>
        /// Module type of the connectors this factory serves; GetMatch compares each connector's
        /// ModuleType against it.
        /// </summary>
        int _nConnectorID = 512;

        #region IConnectorEditorFactory Member

        public _3S.ElreVia.DeviceEditor.IConnectorEditor Create(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject, _3S.ElreVia.DeviceObject.IConnector connector, _3S.ElreVia.DeviceEditor.HideParameterDelegate paramFilter)
             {
                 // Only the connector is passed on; the device object and parameter filter are not
                 // used.
                 return new IEC61850ConnectorEditor(connector);
             }

        public int GetMatch(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject, _3S.ElreVia.DeviceObject.IConnector connector)
        {
            // Returns 100 for a matching connector and -1 for every other one, so this editor is
            // offered only for module type 512.
            if (connector.ModuleType == _nConnectorID)
                return 100;
            else
                return -1;			
        }

        #endregion
    }
}
