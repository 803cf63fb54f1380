using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave
{
    /// <summary>
    /// Represents the TcpChannelConfigPage.
    /// </summary>
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/delta_modbus_tcp_slave.htm")]
    [TypeGuid("{C14CCB04-EDD5-4F53-955A-7BADE3EDB279}")]
    public class TcpChannelConfigPage : ChannelConfigPage
    {
        /// <summary>
        /// Initialization of ChannelConfig page with specified editor and connector context.
        /// </summary> 
        /// <param name="editorFrame">The editor frame.</param>
        /// <param name="connectorContext">The connector context.</param>
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // The service is built with the first channel item id, so only ids in the channel
            // range and the device type count as its parameters.
            _ddfParamService = new TcpMasterSlaveParamService(ChannelConstants.PARAM_ID_FIRST_ITEM_ID);
            // The service is given the editor frame before base initialization, which expects the
            // parameter service to be ready.
            _ddfParamService.Initialize(editorFrame);
            base.Initialize(editorFrame, connectorContext);
        }

        /// <summary>
        /// Gets the Unique identifier for the Tcp channel type.
        /// </summary>
        public override string PageIdentifier
        {
            get
            {
                return TCPMasterSlaveConstants.SLAVE_CHANNEL_PAGE_IDENTIFIER;
            }
        }

        /// <summary>
        /// Gets display name of Tcp channel type.
        /// </summary>
        public override string PageName
        {
            get
            {
                return Resources.SLAVE_CHANNEL_PAGE_NAME;
            }
        }
    }
}
