/*
 * Checks a local EtherNet/IP adapter of a specific identification after an online compile. An
 * adapter whose controller is not an AX3 controller gets a warning and fails. Otherwise the
 * adapter must pass both a version-compatibility check against the controller and a product-code
 * check.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using System.Globalization;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    [TypeGuid("{F8BE1A27-AA49-474E-A99B-602EB823854B}")]
    public class DeltaEIPLocalAdapterValidator : EIPLocalAdapterValidatorBase, ICompileValidator
    {
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (id == null)
            {
                return MatchCode.Unknown;
            }
            // Matches only this adapter id together with device type 120; a null identification is
            // Unknown.
            if (id.Id == AXDeviceConstants.DELTA_EIP_LOCAL_ADAPTER_ID && id.Type == 120)
            {
                return MatchCode.TypeId;
            }
            return MatchCode.Unknown;
        }

        [ValidatorMethod(ValidatorMethodIdentifier.AfterCompileOnline)]
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool ret = true;
            if (deviceObj == null)
            {
                return ret;
            }

            // The controller is found from the adapter's project node, and its device object is
            // loaded from the same project handle.
            int dataHandle = deviceObj.MetaObject.ProjectHandle;
            IPSNode node = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, dataHandle);
            IPSNode controller = APEnvironment.PSHelper.GetControllerNode(node);
            IDeviceObject5 controllerNode = APEnvironment.DeviceObjectHelper.GetDeviceObject(controller.ObjectGuid, dataHandle) as IDeviceObject5;
            if (!APEnvironment.AxDeviceConfigHelper.IsAX3Controller(controllerNode))
            {
                string message = string.Format(CultureInfo.CurrentUICulture, Resources.Resource.VALIDATOR_MSG_EIP_ADAPTER_TYPE,
                    node.GetFullName(), controller.GetFullName(), AXDeviceConstants.EIP_ADAPTER_NAME, 
                    120, AXDeviceConstants.EIP_LOCAL_ADAPTER_ID);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, message, deviceObj.MetaObject.ObjectGuid);
                return false;
            }

            IDeviceObject16 newDevice = deviceObj as IDeviceObject16;
            // &= does not short-circuit, so the product-code check still runs and reports even
            // when the version check fails.
            ret &= Utility.ValidateIsCompatibleVersionDevice(controllerNode, node, newDevice, result);
            ret &= ValidateProductCode(newDevice, controllerNode, result);

            return ret;
        }


    }
}
