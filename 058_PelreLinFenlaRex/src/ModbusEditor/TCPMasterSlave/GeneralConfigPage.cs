using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave
{
    /// <summary>
    /// Represents the GeneralConfigPage
    /// </summary>
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/delta_modbus_tcp_slave.htm")]
    [TypeGuid("{8A1613ED-0415-4B96-8C2F-898BDDD4F086}")]
    public class GeneralConfigPage : DeviceEditorPage<TcpMasterSlaveParamService, TCPSlaveGeneralPage>
    {
        /// <summary>
        /// Initializes the a PelreLin.FenlaRex.ModbusEditor.Common.BasePage with given parameter.
        /// </summary>
        /// <param name="editorFrame">
        /// Defines the editor with that, data can exchange.
        /// </param>
        /// <param name="connectorContext">
        /// Defines the context to that, title and information of the connection.
        /// </param> 
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // The page object has to exist before base initialization, which may already reach the
            // configuration page.
            _configPage = new TCPSlaveGeneralPage();
            base.Initialize(editorFrame, connectorContext);
            // Connector specific setup of the page comes last, once the base editor page has been
            // set up with the frame.
            _configPage.Initialize(connectorContext);
        }

        /// <summary>
        /// Gets as unique identifier for the Tcp_Master_Slave.
        /// </summary>
        public override string PageIdentifier
        {
            get
            {
                return TCPMasterSlaveConstants.TCP_MASTER_SLAVE_IDENTIFIER;
            }
        }
        /// <summary>
        /// Gets PageName for the Tcp_Master_Slave.
        /// </summary>
        public override string PageName
        {
            get
            {
                return Resources.GENERAL_PAGE_NAME;
            }
        }
    }
}
