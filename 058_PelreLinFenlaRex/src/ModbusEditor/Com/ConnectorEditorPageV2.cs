/*
 * An editor page that hosts a ComConfigPageV2 for a connector and reports the COM page identifier
 * and the general page name. Initialize creates the config page, runs the base initialization with
 * the editor frame and context, and only then hands the connector context to the config page, so
 * the page exists before base.Initialize runs.
 */
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    /// <summary>
    /// Modbus Com config editor page.
    /// </summary>
    [TypeGuid("{7674BB94-4E53-423F-A2AA-F083BA7D112C}")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/delta_modbus_com.htm")]
    public class ConnectorEditorPageV2 : DeviceEditorPage<ModbusEditor.Common.Service.ParameterService, ComConfigPageV2>
    {
        /// <summary>
        /// <see cref="ComConfigVMV2"/>
        /// <see cref="ComConfigPageV2"/>
        /// </summary>
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // The page is created before base.Initialize runs and receives the connector context
            // only after that call returns.
            _configPage = new ComConfigPageV2();
            base.Initialize(editorFrame, connectorContext);
            _configPage.Initialize(connectorContext);
        }
        public override string PageIdentifier
        {
            get
            {
                return ComConstants.COM_PAGE_IDENTIFIER;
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
