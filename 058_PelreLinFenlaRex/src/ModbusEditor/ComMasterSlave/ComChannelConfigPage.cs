/*
 * Provides the editor page for the slave's data channels. During Initialize it builds its own
 * master/slave parameter service, using the first channel parameter id, and binds that service to
 * the editor frame. Only after that does it let the base channel page initialize. The page's
 * identifier and display name come from shared constants and resources.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComMasterSlave
{
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/delta_modbus_slave_com_port.htm")]
    [TypeGuid("{1ABEDBFE-EE62-46D5-AFCA-3D2283897BEE}")]
    public class ComChannelConfigPage : ChannelConfigPage
    {
        /// <summary>
        ///     Initializes the configuration page.
        /// </summary>
        /// <param name="editorFrame">The editor frame, that acts as the container for the new configuration page.</param>
        /// <param name="connectorContext"> </param>
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // The service is created and bound to the frame before base.Initialize runs, so it is
            // already in place for the base page's setup. Its first parameter id sets which range
            // of parameter ids the service claims.
            _ddfParamService = new ComMasterSlaveParamService(ChannelConstants.PARAM_ID_FIRST_ITEM_ID);
            _ddfParamService.Initialize(editorFrame);
            base.Initialize(editorFrame, connectorContext);
        }

        public override string PageIdentifier
        {
            get { return ComMasterSlaveConstants.SLAVE_CHANNEL_PAGE_IDENTIFIER; }
        }

        public override string PageName
        {
            get { return Resources.SLAVE_CHANNEL_PAGE_NAME; }
        }
    }
}
