/*
 * Performs compile-time validation for one EtherNet/IP module, matched by exact id and type. After
 * compile it walks from the module's project node up to its controller. Under an AX3 controller it
 * rejects modules whose key parameter selects the big input or big output variant. Under any other
 * controller it defers to a version compatibility check between the controller, the node and the
 * module.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    using System;
    using Resources;
    using FenlaRex.ControlLib;
    using FenlaRex.Core.Interface;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.PouHelper;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ErrorControl;

    // Cannot add EtherNet/IP Module to EIP adapter which has incompatible configuration version
    [TypeGuid("{F761BA4B-B702-4D32-8F69-9AE00BDADF7E}")]
    public class EIPModuleValidator : ICompileValidator
    {
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            // Both id and type must match, and Device is returned, so this validator binds to that
            // exact module only.
            if ((id.Id == AXDeviceConstants.EIP_MODULE_ID) && (id.Type == AXDeviceConstants.EIP_MODULE_TYPE))
            {
                return MatchCode.Device;
            }

            return MatchCode.Unknown;
        }

        [ValidatorMethod(ValidatorMethodIdentifier.ValidateAfterCompile)]
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            var projectHandle = deviceObj.MetaObject.ProjectHandle;
            // The node found here belongs to the module object itself. It is used both to reach
            // the controller and as the node argument of the version check.
            var ethernetIpAdapterNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, projectHandle);
            var controllerNode = APEnvironment.PSHelper.GetControllerNode(ethernetIpAdapterNode);
            var controllerObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerNode) as IDeviceObject5;

            if (APEnvironment.AxDeviceConfigHelper.IsAX3Controller(controllerObj))
            {
                return ValidateEipModuleConfiguration(deviceObj, result);
            }

            // Under non-AX3 controllers the variant check is skipped, and the result is whatever
            // the compatibility check reports.
            return Utility.ValidateIsCompatibleVersionDevice(controllerObj, ethernetIpAdapterNode, deviceObj as IDeviceObject5, result);
        }

        private bool ValidateEipModuleConfiguration(IDeviceObject eipModuleObject, IValidationResult result)
        {
            bool bRet = true;

            IConnector keyParamConn = null;

            // The key parameter lives on the connector whose ConnectorId equals
            // EIP_MODULE_KEY_PARAM_ID. The same constant is then used as the parameter id inside
            // that connector's host parameter set.
            foreach (IConnector connector in eipModuleObject.Connectors)
            {
                if (connector.ConnectorId == AXDeviceConstants.EIP_MODULE_KEY_PARAM_ID)
                {
                    keyParamConn = connector;
                    break;
                }
            }

            // A module without that connector passes, and so does one whose connector lacks the
            // parameter.
            if (keyParamConn == null)
            {
                return true;
            }

            var keyParam = keyParamConn.HostParameterSet.GetParameter(AXDeviceConstants.EIP_MODULE_KEY_PARAM_ID);

            if (keyParam != null)
            {
                // The two comparisons are independent and ignore case. A match on either adds an
                // error naming the unsupported variant and fails validation.
                if (AXDeviceConstants.EIP_MODULE_INPUT_MAX.Equals(keyParam.Value, StringComparison.OrdinalIgnoreCase))
                {
                    bRet = false;
                    
                    var errorStr = string.Format(Resource.VALIDATOR_ERROR_MSG_EIP_MODULE_MAX_TYPE_NOT_SUPPORT, "Big Input Module");
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorStr, eipModuleObject.MetaObject.ObjectGuid);
                }

                if (AXDeviceConstants.EIP_MODULE_OUTPUT_MAX.Equals(keyParam.Value, StringComparison.OrdinalIgnoreCase))
                {
                    bRet = false;

                    var errorStr = string.Format(Resource.VALIDATOR_ERROR_MSG_EIP_MODULE_MAX_TYPE_NOT_SUPPORT, "Big Output Module");
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorStr, eipModuleObject.MetaObject.ObjectGuid);
                }
            }

            return bRet;
        }
    }
}
