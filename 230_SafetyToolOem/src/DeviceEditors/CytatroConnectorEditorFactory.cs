/*
 * Offers the rack slot editor for child connectors on the constant interface whose host parameters
 * include the address parameter. GetMatch scores such connectors 1000 and all others -1. Create
 * ignores its arguments and returns a new editor on each call.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace SafetyToolOem.DeviceEditors
{
    [TypeGuid( "{cc36f920-69ed-446d-8660-fd9028b4f9f1}" )]
    public class CytatroConnectorEditorFactory : IConnectorEditorFactory
    {
        #region Public
        public static bool IsMatch( IConnector connector )
        {
            if( connector != null && 
                connector.ConnectorRole == ConnectorRole.Child &&
                connector.Interface == Constants.CytatroInterfaceName ) {
                // Connectors without the address parameter are rejected, because the editor reads
                // and writes only that parameter.
                bool areParametersMatching = 
                    connector.HostParameterSet.Contains( Constants.EthercatAddressParamId );
                return areParametersMatching;
            }

            return false;
        }

        public IConnectorEditor Create( IDeviceObject deviceObject, IConnector connector,
                                        HideParameterDelegate paramFilter )
        {
            CytatroConnectorEditor connectorEditorFrame = new CytatroConnectorEditor();
            return connectorEditorFrame;
        }

        public int GetMatch( IDeviceObject deviceObject, IConnector connector )
        {
            int match = IsMatch( connector ) ? 1000 : -1;
            return match;
        }
        #endregion
    }
}
