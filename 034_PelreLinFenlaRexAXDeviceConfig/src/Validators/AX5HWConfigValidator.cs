/*
 * Validates the power budget of controllers whose fieldbus adapter is a LAN adapter with Id.Type
 * 65, which the base HWConfigValidator declines. GetMatch selects the device. Validate, with a
 * detailed power breakdown, and ValidateAfterCompile, with a summary only and the controller found
 * through the project tree, both lead into ValidateController. ValidateController reads the
 * controller's required and total power and checks all its local devices against them through
 * Utility.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    using System;
    using System.Collections.Generic;
    using Core.Interface;
    using Core.Utilities;
    using FenlaRex.Devices.Interface;
    using Resources;
    using Helpers;
    using Utilities;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.PouHelper;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ErrorControl;
    using PELTELOR.ElreVia.OnlineCommandControl;
    using PELTELOR.ElreVia.OnlineControl;
    using PELTELOR.ElreVia.Utilities;

    [TypeGuid("{7BBDA226-E96C-44F6-9567-A75F3ADB4DB7}")]
    class AX5HWConfigValidator : HWConfigValidator
    {
        /// <summary>
        /// Returns Type only for a LAN adapter with Id.Type 65. The base GetMatch returns Unknown
        /// for exactly that adapter and Common for other LAN adapters, so the two validators never
        /// claim the same adapter.
        /// </summary>
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaFieldbusAdapterProperty propFieldbus;
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out propFieldbus))
            {
                if (propFieldbus.FieldbusType != FBusType.LAN
                    || propFieldbus.Id.Type != 65)
                {
                    return MatchCode.Unknown;
                }

                return MatchCode.Type;
            }

            return MatchCode.Unknown;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            IPSNode deviceNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            // A missing node, or a node without a parent, passes without any power check.
            if (deviceNode == null || deviceNode.ParentNode == null)
            {
                return true;
            }

            IController controller = APEnvironment.DiaDeviceMgr.FindDevice(APEnvironment.PSHelper.GetControllerGuid(deviceNode)) as IController;
            return ValidateController(controller, result, computeDetailedPower:false);
        }

        public override bool Validate(IDevice device, IValidationResult result)
        {
            if (!(device is IController))
            {
                return true;
            }

            var controller = device as IController;
            return ValidateController(controller, result, computeDetailedPower:true);
        }

        private bool ValidateController(IController controller, IValidationResult result, bool computeDetailedPower)
        {
            IDiaDeviceProperty deviceProp;
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(controller.Id, out deviceProp))
            {
                return true;
            }
            
            IList<IDevice> devices = controller.LocalDevices;

            int requiredPower, totalPower;

            // If no consumption figures exist for the controller, validation passes. Otherwise the
            // result is that of ValidateDevicesConsumption, which here receives null for its
            // helper and repository arguments, unlike HWRIOValidator, which passes its own.
            return !Utility.TryGetDeviceConsumption(deviceProp.Id, out requiredPower, out totalPower)
                   || Utility.ValidateDevicesConsumption(result, controller.InstanceId, devices, requiredPower, totalPower,
                       computeDetailedPower, null, null);
        }
    }
}
