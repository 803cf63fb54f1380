/*
 * Checks an EtherNet/IP module of a specific id and type after an online compile. The module is
 * version-checked against its controller only when that controller is an AX3 controller. Under any
 * other controller it passes without a message.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    [TypeGuid("{3C963468-32D4-414F-A628-2DEEB81EAF3D}")]
    public class DeltaEIPModuleValidator : ICompileValidator
    {
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            // TypeId requires both the module id and the module type constant; anything else is
            // Unknown.
            if (id.Id == AXDeviceConstants.DELTA_EIP_MODULE_ID && id.Type == AXDeviceConstants.EIP_MODULE_TYPE)
            {
                return MatchCode.TypeId;
            }
            return MatchCode.Unknown;
        }

        [ValidatorMethod(ValidatorMethodIdentifier.AfterCompileOnline)]
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            int dataHandle = deviceObj.MetaObject.ProjectHandle;
            IPSNode node = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, dataHandle);
            IPSNode controller = APEnvironment.PSHelper.GetControllerNode(node);
            IDeviceObject5 controllerNode = APEnvironment.DeviceObjectHelper.GetDeviceObject(controller.ObjectGuid, dataHandle) as IDeviceObject5;
            if (!APEnvironment.AxDeviceConfigHelper.IsAX3Controller(controllerNode))
            {
                return true;
            }

            // The device is passed as IDeviceObject5 for the compatibility check, which adds its
            // own messages to result.
            if (!Utility.ValidateIsCompatibleVersionDevice(controllerNode, node, deviceObj as IDeviceObject5, result))
            {
                return false;
            }

            return true;
        }

    }
}
