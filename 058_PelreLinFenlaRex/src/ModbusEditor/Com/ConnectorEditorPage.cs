/*
 * Editor page for the Modbus serial connector, pairing ParameterService with a ComConfigPage view.
 * Initialize creates the view, runs the base initialization, and then passes the connector context
 * to the view. The page identifier comes from a constant and the display name from a resource
 * string.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    [TypeGuid("{B7A01CA2-7A85-4BE8-8AFF-4354387D7C97}")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/delta_modbus_com.htm")]
    public class ConnectorEditorPage : DeviceEditorPage<ParameterService, ComConfigPage>
    {
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            _configPage = new ComConfigPage();
            // Assign the _configPage to UI before. Otherwise, other methods can't get the UI on time when calling Initialize
            base.Initialize(editorFrame, connectorContext);
            _configPage.Initialize(connectorContext);
        }

        public override string PageIdentifier
        {
            get { return ComConstants.COM_PAGE_IDENTIFIER; }
        }

        public override string PageName
        {
            get { return Resources.GENERAL_PAGE_NAME; }
        }
    }
}
