/*
 * Compile-time validation for serial communication adapter devices. GetMatch returns
 * MatchCode.Device when either Utilities com-adapter predicate matches an identification, and
 * ValidateAfterCompile checks such devices. Adapters for which IsComAdatperUnderAX2 or
 * IsComAdatperUnderAX332 holds pass without any check. Others run the port-ID duplicate check
 * defined here plus two further checks. Failures are reported as error messages added to the
 * shared validation result, and the boolean return says whether every check passed.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.ModbusEditor.Com.AX3
{
    [TypeGuid("{9DFCBE1A-9B38-415B-A9EE-E1B93A593CDA}")]
    public class ComPortValidator : ValidatorBase, ICompileValidator
    {
        /// <summary>
        /// Any identification that neither com-adapter predicate accepts gets MatchCode.Unknown.
        /// </summary>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (Utilities.Instance.IsComAdapter(id) || Utilities.Instance.IsComAdapterV2(id))
            {
                return MatchCode.Device;
            }
            return MatchCode.Unknown;
        }

        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            if (Utilities.Instance.IsComAdatperUnderAX2(deviceObj) || Utilities.Instance.IsComAdatperUnderAX332(deviceObj))
            {
                return true;
            }

            // Each check is called before the && with the running result, so every check runs and
            // records its messages even after an earlier one has failed. The method returns true
            // only if all three pass.
            bool ret = IsComPortIdInUse(deviceObj, result);
            ret = ValidateComPortTypeAndId(deviceObj, result, Common.CommonConstants.MODBUS_COM_ADAPTER_V2) && ret;
            ret = ValidateDataBits(deviceObj, result) && ret;
            return ret;
        }

        /// <summary>
        /// Validate if there're same com type and com port id connections
        /// </summary>
        /// <param name="deviceObj">Validated object</param>
        /// <param name="result">Validation result</param>
        /// <returns>Validation check result</returns>
        private bool IsComPortIdInUse(IDeviceObject deviceObj, IValidationResult result)
        {
            int selectedPortId;
            // A port ID that is missing or is not an integer skips the duplicate check and counts
            // as passing.
            if (
                !int.TryParse(
                    Common.Utility.GetDeviceParamValue(deviceObj, Common.CommonConstants.CONNECTOR_ID_MODBUS_COM_PORT,
                        Common.CommonConstants.CONNECTOR_PARAM_ID_COM_PORT_ID), out selectedPortId))
            {
                return true;
            }

            // Siblings are the children of this device's parent node, and they include the device
            // itself. With one child or fewer there is nothing to collide with.
            var curUnit = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            var parNode = curUnit.ParentNode;
            var nodes = parNode.GetNodes();
            if (nodes.Count() <= 1)
            {
                return true;
            }

            foreach (var node in nodes)
            {
                // The device itself is skipped by GUID. Only siblings for which
                // IsComAdapterExceptAX332 holds are compared.
                if (!Equals(node.ObjectGuid, curUnit.ObjectGuid))
                {
                    var devObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(node.ObjectGuid);
                    if (null != devObj && Utilities.Instance.IsComAdapterExceptAX332(devObj))
                    {
                        string paraValue = Common.Utility.GetDeviceParamValue(devObj,
                            Common.CommonConstants.CONNECTOR_ID_MODBUS_COM_PORT,
                            Common.CommonConstants.CONNECTOR_PARAM_ID_COM_PORT_ID);
                        // Only the port ID is compared, after converting the sibling's
                        // IEC-formatted value. For example, this device with port ID 1 and a
                        // sibling whose value converts to "1" is a duplicate.
                        if (Equals(selectedPortId,
                            int.Parse(Common.Utility.ConvertFromIECValue(paraValue))))
                        {
                            // The error names this device's port type by the visible enum name on
                            // its com port connector. The first duplicate adds one error and
                            // returns false. If this device has no such connector, the search
                            // moves on to the next sibling.
                            foreach (IConnector connector in deviceObj.Connectors)
                            {
                                if (connector.ConnectorId.Equals(Common.CommonConstants
                                    .CONNECTOR_ID_MODBUS_COM_PORT))
                                {
                                    string connName = Common.Utility.GetConnectorParamEnumVisName(connector,
                                       Common.CommonConstants.CONNECTOR_PARAM_ID_COM_PORT);

                                    string errMsg = string.Format(Resources.ERROR_MSG_DUP_MODBUS_COM_PORT, connName);
                                    APEnvironment.ValidationHelper.AddMessage(result,
                                        PELTELOR.ElreVia.Core.Messages.Severity.Error,
                                        errMsg, deviceObj.MetaObject.ObjectGuid);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
