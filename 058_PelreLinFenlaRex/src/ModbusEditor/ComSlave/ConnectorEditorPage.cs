/*
 * Provides the connector editor page for the COM slave device, using the common ParameterService
 * and a ComSlaveConfigPage. Initialize creates the config page, runs the base initialization, and
 * then initializes the config page with the connector context. The identifier and name come from
 * shared constants and resources. OnLoad adds no behavior beyond the base.
 */
using System;
using PELTELOR.ElreVia.Core.AdditionalControlComponents;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.Core.Workspace;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComSlave
{
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/delta_modbus_serial_device.htm")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/delta_modbus_serial_device.htm")]
    [TypeGuid("{4B2E1318-9A26-41AD-9EEC-8955F5A3AC1D}")]
    public class ConnectorEditorPage : DeviceEditorPage<PelreLin.FenlaRex.ModbusEditor.Common.Service.ParameterService, ComSlaveConfigPage>
    {
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // Creating the page before base.Initialize and initializing it afterwards follows the
            // same order as the master/slave general page.
            _configPage = new ComSlaveConfigPage();
            base.Initialize(editorFrame, connectorContext);
            _configPage.Initialize(connectorContext);
        }


        public override string PageIdentifier
        {
            get { return ComSlaveConstants.COM_SLAVE_IDENTIFIER; }
        }

        public override string PageName
        {
            get { return Resources.GENERAL_PAGE_NAME; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Only forwards to the base handler.
            base.OnLoad(e);
        }
    }
}
