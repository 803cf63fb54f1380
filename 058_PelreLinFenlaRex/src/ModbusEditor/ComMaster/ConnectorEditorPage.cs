/*
 * Hosts the COM master settings page in the device editor, giving it the shared page identifier
 * and a title from resources.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComMaster
{
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/delta_modbus_master_com_port.htm")]
    [TypeGuid("{7C1BDC10-8136-4AFE-8EF0-A52C7A7B9211}")]
    public class ConnectorEditorPage : DeviceEditorPage<ParameterService, ComMasterConfigPage>
    {
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // The page object is created before base initialization runs and receives the
            // connector context only after that call returns.
            _configPage = new ComMasterConfigPage();
            base.Initialize(editorFrame, connectorContext);
            _configPage.Initialize(connectorContext);
        }

        public override string PageIdentifier => ComMasterConstants.COM_MASTER_PAGE_IDENTIFIER;

        public override string PageName => Resources.GENERAL_PAGE_NAME;
    }
}
