/*
 * Checks the Modbus slave address of a compiled device. GetMatch accepts TCP slaves and serial
 * (COM) slaves. For either kind, ValidateAfterCompile picks that kind's connector and parameter
 * ids and asks Utility whether the value is out of range. If it is, an error naming the allowed
 * bounds is added to the result. Any other device passes unchanged.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Validators
{
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.ModbusEditor.Common;
    using PelreLin.FenlaRex.ModbusEditor.ComMasterSlave;
    using PelreLin.FenlaRex.ModbusEditor.ConfigData;
    using PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;

    [TypeGuid("{A7BD6E62-1D0F-4AE8-8930-D6914EF18A8D}")]
    public class SlaveAddrValidator : ICompileValidator
    {
        /// <summary>
        /// TCP slave is tested before COM slave, and both yield Device; anything else is Unknown.
        /// </summary>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_TCP_SLAVE))
            {
                return MatchCode.Device;
            }
            else if (EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_COM_SLAVE))
            {
                return MatchCode.Device;
            }

            return MatchCode.Unknown;
        }

        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool validationSucceed = true;
            IParameter param = null;
            long paramId = 0;
            int connectorId = 0;

            // The identification without simulation is only reachable through IDeviceObject5, so
            // other objects are reported as valid without checking.
            IDeviceObject5 dev = deviceObj as IDeviceObject5;

            if (dev == null)
            {
                return validationSucceed;
            }

            // Same order as GetMatch, TCP first. Each slave kind keeps its address under its own
            // connector and parameter id.
            if (EditorConfigData.Instance.CanMatchDevice(dev.DeviceIdentificationNoSimulation, CommonConstants.MODBUS_TCP_SLAVE))
            {
                connectorId = TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID;
                paramId = TCPMasterSlaveConstants.PARAM_ID_SLAVE_ADDRESS;
            }
            else if (EditorConfigData.Instance.CanMatchDevice(dev.DeviceIdentificationNoSimulation, CommonConstants.MODBUS_COM_SLAVE))
            {
                connectorId = ComMasterSlaveConstants.COM_MASTER_SLAVE_CONNECTOR_ID;
                paramId = ComMasterSlaveConstants.PARAM_ID_SLAVE_ADDRESS;
            }
            else
            {
                return validationSucceed;
            }

            // param is read only on this branch, where its MinValue and MaxValue fill the message
            // placeholders.
            if (Utility.IsOutOfRange(deviceObj, connectorId, paramId, out param))
            {
                validationSucceed = false;
                string errMsg = string.Format(Resources.SLAVE_ADDRESS_OUT_OF_RANGE, param.MinValue, param.MaxValue);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errMsg, deviceObj.MetaObject.ObjectGuid);
            }

            return validationSucceed;
        }
    }
}
