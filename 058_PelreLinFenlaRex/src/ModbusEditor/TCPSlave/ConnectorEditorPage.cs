/*
 * Adds the general editor page for a Modbus TCP slave connector, built on the common parameter
 * service and a TCPSlaveConfigPage. Initialize creates the config page before base.Initialize is
 * called, and gives the page the connector context only after that call.
 */
using System.Windows.Controls;

using PelreLin.FenlaRex.ModbusEditor.Common;
using Serial = PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.ModbusEditor.TCPSlave
{
    [TypeGuid("{3FBC54C1-EDB5-4206-999F-792E79DA5E29}")]
    [AssociatedOnlineHelpTopicAttribute("DIADesigner-AX.chm::/delta_modbus_tcp_slave_device.htm")]
    public class ConnectorEditorPage :   DeviceEditorPage<Serial.ParameterService, TCPSlaveConfigPage>
    {
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            _configPage = new TCPSlaveConfigPage();

            base.Initialize(editorFrame, connectorContext);
            _configPage.Initialize(connectorContext);
        }

        /// <summary>
        /// Matches TCP_SLAVE_IDENTIFIER, the standalone TCP slave identifier with "GeneralPage"
        /// appended.
        /// </summary>
        public override string PageIdentifier
        {
            get
            {
                return TCPSlaveConstants.TCP_SLAVE_IDENTIFIER;
            }
        }

        public override string PageName
        {
            get
            {
                return Resources.GENERAL_PAGE_NAME;
            }
        }
    }
}
