/*
 * Holds shared checks for a device's COM connector settings. Each check reads parameters from the
 * device object, adds an error message to the validation result on failure and returns whether the
 * settings passed. ValidateDataBits, which subclasses may override, rejects RTU mode combined with
 * a data-bit count other than the RTU default. ValidateComPortTypeAndId checks the selected port
 * type against the types the editor configuration supports for a subcategory, then checks the port
 * id against that type's allowed ids.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    public class ValidatorBase
    {
        #region Methods

        /// <summary>
        /// Common validation of data bits.
        /// </summary>
        /// <param name="devObj">Device object</param>
        /// <param name="result">Validation result</param>
        /// <returns>Valid or not</returns>
        protected virtual bool ValidateDataBits(IDeviceObject devObj, IValidationResult result)
        {
            // Both values arrive as text and are parsed below.
            var modeParam = Utility.GetDeviceParamValue(devObj, (int)ConnectorId.COM,
                9L);
            var dataValue = Utility.GetDeviceParamValue(devObj, (int)ConnectorId.COM,
                    6L);
            // If either value fails to parse, the check passes; only a readable RTU mode with a
            // readable non-default bit count is an error. Enum.TryParse accepts either the member
            // name or its numeric text.
            TransMode transMode;
            int dataBits;

            // All driver should verify.
            if (System.Enum.TryParse(modeParam, out transMode) &&
                int.TryParse(dataValue, out dataBits) &&
                transMode.Equals(TransMode.RTU) && !dataBits.Equals(ComConstants.DEFAULT_RTU_DATA_BITS))
            {
                var errorMsg = string.Format(Resources.ERROR_MSG_MODBUS_COM_DATA_BITS);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg,
                    devObj.MetaObject.ObjectGuid);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validate Com port type and id.
        /// </summary>
        /// <param name="deviceObj">Device object</param>
        /// <param name="result">Validation result</param>
        /// <param name="subCategory">Sub category of model</param>
        /// <returns>Valid or not</returns>
        protected bool ValidateComPortTypeAndId(IDeviceObject deviceObj,
            IValidationResult result, string subCategory)
        {
            // With no supported types for this device and subcategory there is nothing to check,
            // so validation passes.
            var configData = EditorConfigData.Instance.GetSupportedTypes(deviceObj, subCategory);
            if (configData == null || !configData.Any())
            {
                return true;
            }
            int portId;
            int currentPortType;
            if (!int.TryParse(Utility.GetDeviceParamValue(deviceObj,
                (int)ConnectorId.COM, 1L), out currentPortType))
            {
                var errorMsg = Resources.MODBUSCOM_COM_INVALID_PORT_TYPE;
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg,
                   deviceObj.MetaObject.ObjectGuid);
                return true;
            }
            var portSelection = string.Empty;

            // The selection is the visible enum name of parameter 1 on the first COM connector;
            // with no COM connector it stays empty.
            foreach (IConnector con in deviceObj.Connectors)
            {
                if (con.ConnectorId.Equals((int)ConnectorId.COM))
                {
                    portSelection = Utility.GetConnectorParamEnumVisName(con, 1L);
                    break;
                }
            }

            // Matching uses the visible name, not the number parsed above, and compares with
            // case-sensitive string equality.
            var portTypeItem = configData.ToList().FirstOrDefault(item => item.Type == portSelection);

            if (portTypeItem == null)
            {
                var expected = string.Empty;
                // Builds the expected list: types A and B give "A, B, ", which is trimmed to "A,
                // B".
                configData.ForEach(item => { expected += item.Type + ", "; });
                expected = expected.TrimEnd(' ', ',');
                var errorMsg = string.Format(Resources.MODBUSCOM_COM_INVALID_PORT_TYPE_MSG, expected);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg,
                    deviceObj.MetaObject.ObjectGuid);
                return false;
            }

            // The port id must parse as an integer before its membership in the type's
            // SupportedPortIds is tested.
            if (!int.TryParse(Utility.GetDeviceParamValue(deviceObj, (int)ConnectorId.COM,
                2L), out portId))
            {
                var errorMsg = Resources.MODBUSCOM_COM_INVALID_PORT_ID;
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg,
                   deviceObj.MetaObject.ObjectGuid);
                return false;
            }

            if (!portTypeItem.SupportedPortIds.Any((item) => item == portId))
            {
                var expected = string.Empty;
                // Joins the ids the same way as the types above: ids 1 and 2 produce "1, 2" in the
                // message.
                portTypeItem.SupportedPortIds.ForEach(item => { expected += item.ToString() + ", "; });
                expected = expected.TrimEnd(' ', ',');
                var errorMsg = string.Format(Resources.MODBUSCOM_COM_INVALID_PORT_ID_MSG, expected);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg,
                    deviceObj.MetaObject.ObjectGuid);
                return false;
            }
            return true;
        }
        #endregion
    }
}
