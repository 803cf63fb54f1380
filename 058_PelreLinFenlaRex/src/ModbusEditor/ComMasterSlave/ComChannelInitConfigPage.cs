using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComMasterSlave
{
    /// <summary>
    /// Provides the editor page for the slave's initialization channels. It follows the same steps
    /// as the data-channel page but starts from the first init-item parameter id. Because of that,
    /// its service claims a separate parameter id range. The parameter service is built and bound
    /// to the editor frame before the base init page initializes.
    /// </summary>
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/delta_modbus_slave_com_port.htm")]
    [TypeGuid("{E7F51DFD-F747-4509-A1BD-7B692B4FF1C0}")]
    public class ComChannelInitConfigPage : ChannelInitConfigPage
    {
        /// <summary>
        ///     Initializes the configuration page.
        /// </summary>
        /// <param name="editorFrame">The editor frame, that acts as the container for the new configuration page.</param>
        /// <param name="connectorContext"> </param>
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // Starting from the init-item id keeps this service's ContainsParam range apart from
            // the data-channel page's range.
            _ddfParamService = new ComMasterSlaveParamService(ChannelConstants.PARAM_ID_FIRST_INIT_ITEM_ID);
            _ddfParamService.Initialize(editorFrame);
            base.Initialize(editorFrame, connectorContext);
        }

        public override string PageIdentifier
        {
            get { return ComMasterSlaveConstants.CHANNEL_INIT_PAGE_IDENTIFIER; }
        }

        public override string PageName
        {
            get { return Resources.SLAVE_CHANNEL_INIT_PAGE_NAME; }
        }
    }
}
