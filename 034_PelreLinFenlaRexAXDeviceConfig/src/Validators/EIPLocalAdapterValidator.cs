/*
 * Compile validation for the EIP local adapter: GetMatch claims devices with EIP_LOCAL_ADAPTER_ID
 * and type 120, and ValidateAfterCompile checks the adapter against its controller. Under an AX3
 * controller the adapter fails with a warning. Under other controllers its version compatibility
 * is checked, and so is its product code, through ValidateProductCode from
 * EIPLocalAdapterValidatorBase. The exception is an AX8 controller that
 * IsAX8WithDeltaEthernetController rejects, which gets only the version check.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    /// <summary>
    /// Validating local adapter after compile
    /// </summary>
    [TypeGuid("{EB66FA35-2BA4-4266-835A-EC4D90CDF77F}")]
    public class EIPLocalAdapterValidator : EIPLocalAdapterValidatorBase, ICompileValidator
    {
        /// <summary>
        /// Check if the device is AXIO EIP local adapter.
        /// </summary>
        /// <param name="id">Device ID.</param>
        /// <returns>EXACT_MATCH, if the device is the EIP local adapter.</returns>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (id == null)
            {
                return MatchCode.Unknown;
            }
            if (id.Id == AXDeviceConstants.EIP_LOCAL_ADAPTER_ID && id.Type  == 120)
            {
                return MatchCode.Device;
            }
            return MatchCode.Unknown;
        }



        /// <summary>
        /// Validate the device after compile.
        /// </summary>
        /// <param name="deviceObj">Device object.</param>
        /// <param name="result">Validation result.</param>
        /// <returns>True, if there is no error or warning.</returns>
        [ValidatorMethod(ValidatorMethodIdentifier.METHOD_IDENTIFIER_2011_09)]
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool bRet = true;
            // A null device passes without any message.
            if (deviceObj == null)
            {
                return bRet;
            }
            // The controller is reached through the project structure: first the adapter's node,
            // then its controller node, then that node's device object.
            var psNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            var parentNode = APEnvironment.PSHelper.GetControllerNode(psNode);
            var ctrlObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(parentNode) as IDeviceObject5;            
            if (!APEnvironment.AxDeviceConfigHelper.IsAX3Controller(ctrlObject))
            {
                var device = deviceObj as IDeviceObject16;
                // A bool &= still evaluates its right side after a failure, so every check runs
                // and adds its messages while bRet keeps any failure.
                bRet &= Utility.ValidateIsCompatibleVersionDevice(ctrlObject, psNode, device, result);
                // AX8 controllers that fail IsAX8WithDeltaEthernetController stop after the
                // version check, so product codes are compared only on the remaining non-AX3
                // controllers.
                if (APEnvironment.AxDeviceConfigHelper.IsAX8Controller(ctrlObject) &&
                    !APEnvironment.AxDeviceConfigHelper.IsAX8WithDeltaEthernetController(ctrlObject))
                {
                    return bRet;
                }
                bRet &= ValidateProductCode(device, ctrlObject, result);
                return bRet;
            }
            else
            {
                // The message is filled with the adapter's and controller's full names plus
                // DELTA_EIP_ADAPTER_NAME, type 120 and DELTA_EIP_LOCAL_ADAPTER_ID; the device then
                // fails validation.
                string sMsg = string.Format(Resource.VALIDATOR_MSG_EIP_ADAPTER_TYPE,
                    psNode.GetFullName(),
                    parentNode.GetFullName(),
                    AXDeviceConstants.DELTA_EIP_ADAPTER_NAME,
                    120,
                    AXDeviceConstants.DELTA_EIP_LOCAL_ADAPTER_ID);

                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, sMsg, deviceObj.MetaObject.ObjectGuid);
                return false;
            }

        }
    }
}
