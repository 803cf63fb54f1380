using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave
{
    /// <summary>
    /// Represents the TcpChannelInitConfigPage.
    /// </summary>
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/delta_modbus_tcp_slave.htm")]
    [TypeGuid("{22C92362-3984-4F04-B46E-2A7E404E83B7}")]
    public class TcpChannelInitConfigPage : ChannelInitConfigPage
    {
        /// <summary>
        /// Initialization of ChannelInitConfig page with specified editor and connector context.
        /// </summary>
        /// <param name="editorFrame">The editor frame.</param>
        /// <param name="connectorContext">The connector context.</param>
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // The service is built with the first init item id, so it covers the channel
            // initialisation range and not the plain channel range.
            _ddfParamService = new TcpMasterSlaveParamService(ChannelConstants.PARAM_ID_FIRST_INIT_ITEM_ID);
            // Must run before base initialization so the base page works with a service that
            // already has the editor frame.
            _ddfParamService.Initialize(editorFrame);
            base.Initialize(editorFrame, connectorContext);
        }
        /// <summary>
        /// Gets the Unique identifier for the Tcp channel init type.
        /// </summary>
        public override string PageIdentifier
        {
            get
            {
                return TCPMasterSlaveConstants.CHANNEL_INIT_PAGE_IDENTIFIER;
            }
        }
        /// <summary>
        /// Gets display name for the Tcp channel init type.
        /// </summary>
        public override string PageName
        {
            get
            {
                return Resources.SLAVE_CHANNEL_INIT_PAGE_NAME;
            }
        }
    }
}
