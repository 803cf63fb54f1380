/*
 * Provides the general settings page for the COM master/slave device. Initialize creates the
 * ComMasterSlaveConfigPage, lets the base DeviceEditorPage initialize with the frame and context,
 * and then initializes the config page with the connector context.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComMasterSlave
{
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/delta_modbus_slave_com_port.htm")]
    [TypeGuid("{C6BB7B8E-38DD-4804-A18E-30EB6E250656}")]
    public class GeneralConfigPage : DeviceEditorPage<ComMasterSlaveParamService,ComMasterSlaveConfigPage>
    {
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // The config page must exist before base.Initialize, and it is initialized only after
            // the base has finished its own setup.
            _configPage = new ComMasterSlaveConfigPage();
            base.Initialize(editorFrame, connectorContext);
            _configPage.Initialize(connectorContext);
        }
        
        public override string PageIdentifier
        {
            get { return ComMasterSlaveConstants.COM_MASTER_SLAVE_PAGE_IDENTIFIER; }
        }

        public override string PageName
        {
            get { return Resources.GENERAL_PAGE_NAME; }
        }
    }
}
