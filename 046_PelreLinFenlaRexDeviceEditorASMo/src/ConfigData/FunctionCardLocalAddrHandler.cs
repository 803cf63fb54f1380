/*
 * Handles the "AssignLocalAddress" configuration operation for a device. It builds a Modbus
 * exchange service for the device's connector with id 2. If that succeeds, it reassigns local
 * addresses starting after the exchange-item start parameter id. Validation adds nothing.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using ChannelConstants = PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel.ChannelConstants;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData
{
    [TypeGuid("{33C3072B-C796-4563-8AC9-774ED9F43824}")]
    internal class FunctionCardLocalAddrHandler : IDeviceConfigHandler
    {
        public string OperationType => "AssignLocalAddress";
        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            ModbusExchangeServiceCreator modbusExchangeServiceCreator = new ModbusExchangeServiceCreator();
            var modbusEx = modbusExchangeServiceCreator.CreateModbusExchangeService(deviceObject, 2);
            // With no exchange service, the operation ends without any reassignment.
            if (modbusEx == null) return;

            // The id 2 passed here must match the id used to create the service above, so both
            // calls refer to the same connector.
            var connector = modbusExchangeServiceCreator.GetConnector(deviceObject, 2);
            modbusEx.ReassignLocalAddrAfterParamID(connector, ChannelConstants.PARAM_EXCHAGE_ITEM_START_ID);
        }
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result) { }
    }
}
