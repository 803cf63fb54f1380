// Written for this build: the part's start in the device editor (not shipped): the connector editor factory the host's
// device editor asks for the slave connector of an EtherCAT slave (or K-bus module) that shows the CoE configuration page.
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.CoEParameterEditor.OptionSetting;

    [TypeGuid("{9D6E2C41-7B3A-4F58-A1C9-3E5D8B07F26A}")]
    public class CoEParametersConnectorEditorFactory : IConnectorEditorFactory
    {
        /// <summary>The device type of an EtherCAT slave.</summary>
        internal const int ETC_SLAVE_TYPE = 65;

        /// <summary>
        /// 100 for the slave connector (id 1) of an EtherCAT slave or K-bus module whose description asks for the CoE
        /// configuration page (custom item "ShowCoEConfigPage"), while the option shows CoE parameters by category; -1
        /// for any other, which other factories edit.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (deviceObject == null || connector == null || deviceObject.DeviceIdentification == null)
            {
                return -1;
            }

            int type = deviceObject.DeviceIdentification.Type;
            if ((type != ETC_SLAVE_TYPE && type != Constants.ETC_MODULE_K_BUS) || connector.ConnectorId != Constants.CONNECTOR_ID)
            {
                return -1;
            }

            var customItems = deviceObject.CustomItems as ICustomItemList2;
            if (customItems == null || !customItems.FindCustomItems(Constants.SHOW_COE_CONFIG).Any() || !OptionsHelper.ShowCoEParamsByCateConfig)
            {
                return -1;
            }

            return 100;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new CoEParametersEditor();
        }
    }
}
