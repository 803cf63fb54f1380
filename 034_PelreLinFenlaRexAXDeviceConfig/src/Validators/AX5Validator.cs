/*
 * Validates an AX5-series controller after compile. It accepts only device identifications whose
 * repository property has the SOFTMOTION_NEW product type. It reads optional slave, CANopen-slave
 * and CANopen-manager limits from the device's custom settings, then runs a chain of checks.
 * ValidateAfterCompile drives the chain, and each tree check starts at the root controller of the
 * validated device's node and adds error messages to the shared result. The CANopen limit fields
 * start at -1 and their checks are skipped while a limit is negative, so a limit applies only once
 * ConvertAxisLimitationFromDDF has stored a value.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilites;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Component.Validator;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    [TypeGuid("{273500E4-B5D9-442B-B107-4D5208023EF4}")]
    public class AX5Validator : AXWithDeviceEthernetLimitValidator
    {
        #region Constants
        /// <summary>
        /// Keys looked up in the device's custom settings; a missing or empty value leaves the
        /// matching limit field unchanged.
        /// </summary>
        private const string SLAVE_LIMITATION = "slave_limitation";
        private const string CANOPEN_SLAVE_LIMITATION = "canopen_slave_limitation";
        private const string CANOPEN_MANAGER_LIMITATION = "canopen_manager_limitation";
        /// <summary>
        /// Device type numbers compared through DeviceTypeHelper to pick out CAN bus, CANopen
        /// manager and NC CPU nodes in the project tree.
        /// </summary>
        private const int CANBUS_DEVICE_TYPE = 15;
        private const int CANOPEN_MANAGER_DEVICE_TYPE = 16;
        private const int NC_CPU_DEVICE_TYPE = 64;
        #endregion

        #region Fields
        /// <summary>
        /// -1 means no limit, because both CANopen checks require the limit to be zero or more
        /// before they report anything.
        /// </summary>
        protected long controllerCANopenSlaveMaxLimitation = -1;
        protected long controllerCANopenManagerMaxLimitation = -1;
        #endregion

        public AX5Validator()
        {
            this.controllerDeviceType = DeviceTypeConstants.AX5_DEVICE_SERIES;
        }

        /// <summary>
        /// Returns Unknown when the repository has no property for the identification or its
        /// product type is not SOFTMOTION_NEW; otherwise the base class decides the match.
        /// </summary>
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaDeviceProperty prop;
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(id, out prop)
                || prop.Id.ProductType != ProductType.SOFTMOTION_NEW)
            {
                return MatchCode.Unknown;
            }

            return base.GetMatch(id);
        }

        /// <summary>
        /// Each key's text is parsed with long.TryParse straight into its field. TryParse sets its
        /// out argument to 0 when parsing fails, so "4" gives a limit of 4 while "abc" gives a
        /// limit of 0.
        /// </summary>
        protected override void ConvertAxisLimitationFromDDF(IDeviceObject deviceObj)
        {
            // A null device returns before the base call and leaves every limit as it was.
            if (deviceObj == null) return;
            base.ConvertAxisLimitationFromDDF(deviceObj);

            var cs = new CustomSettings(deviceObj.DeviceInfo.Custom);
            var strSlaveMax = cs.GetSettingValue(SLAVE_LIMITATION, null);
            if (!string.IsNullOrEmpty(strSlaveMax))
            {
                // Writes the inherited controllerECATSlaveMaxLimitation field.
                long.TryParse(strSlaveMax, out controllerECATSlaveMaxLimitation);
            }
            var strCOSlaveMax = cs.GetSettingValue(CANOPEN_SLAVE_LIMITATION, null);
            if (!string.IsNullOrEmpty(strCOSlaveMax))
            {
                long.TryParse(strCOSlaveMax, out controllerCANopenSlaveMaxLimitation);
            }
            var strCOManagerMax = cs.GetSettingValue(CANOPEN_MANAGER_LIMITATION, null);
            if (!string.IsNullOrEmpty(strCOManagerMax))
            {
                long.TryParse(strCOManagerMax, out controllerCANopenManagerMaxLimitation);
            }
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Each step has the form check(...) && ret, so the check is called first and runs even
            // after an earlier failure. ret ends false if any check failed, and each failing check
            // adds its own messages.
            var ret = base.ValidateAfterCompile(deviceObj, result);
            ret = ValidateIPSettings(deviceObj, result) && ret;
            // Devices that are not IDeviceObject5 get only the base and IP checks.
            var deviceObj5 = deviceObj as IDeviceObject5;
            if (deviceObj5 == null)
                return ret;
            else
            {
                // The multi-port subnet check runs only when the identification without simulation
                // matches the AX5 series; the remaining checks run for every IDeviceObject5.
                if (APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObj5.DeviceIdentificationNoSimulation, DeviceTypeConstants.AX5_DEVICE_SERIES))
                    ret = ValidateSameSubnet4MultiplePorts(deviceObj, result) && ret;
                ret = ValidateDuplicateTaskExternalEvent(deviceObj, result) && ret;
                ret = ValidateDeviceInEthernetNum(deviceObj, result) && ret;
                ret = ValidateCANopenSlaveNumber(deviceObj, result) && ret;
                ret = ValidateCANopenManagerNumber(deviceObj, result) && ret;
                ret = ValidateLocalBusNumber(deviceObj5, result) && ret;
            }

            return ret;
        }

        /// <summary>
        /// Static shortcut to the environment's type helper, used by the tree-walking checks below.
        /// </summary>
        public static IDeviceTypeHelper DeviceTypeHelper
        {
            get { return APEnvironment.DeviceTypeHelper; }
        }

        /// <summary>
        /// For each CANopen manager returned by GetAllChildren under the root controller, this
        /// counts its slaves with Utility.GetCANopenSlaveNum. When the count exceeds the limit, it
        /// reports an error on that manager. Example: with a limit of 2 and three slaves under one
        /// manager, that manager gets one message and the method returns false.
        /// </summary>
        protected virtual bool ValidateCANopenSlaveNumber(IDeviceObject deviceObj, IValidationResult result)
        {
            var ret = true;

            if (deviceObj == null) return ret;

            var node = PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);

            Guid rootControllerGuid = PSHelper.GetRootControllerGuid(node.ObjectGuid, node.ProjectHandle);

            foreach (var child in PSHelper.GetAllChildren<IDeviceObject>(node.ProjectHandle, rootControllerGuid))
            {
                var childObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(child);
                // The slave count is evaluated before the sign of the limit, so it is computed for
                // every manager even while the limit is -1.
                if (DeviceTypeHelper.IsSameDevice(childObj, CANOPEN_MANAGER_DEVICE_TYPE, AXDeviceConstants.CANOPEN_MANAGER_ID)
                    && Utility.GetCANopenSlaveNum(PSHelper.GetAllChildren<IDeviceObject>(child.ProjectHandle, child.ObjectGuid)) > controllerCANopenSlaveMaxLimitation
                    && (controllerCANopenSlaveMaxLimitation >= 0))
                {
                    ret = false;
                    var strExceedMaximum = string.Format(CultureInfo.CurrentCulture, Resource.VALIDATOR_ERROR_MSG_ALL_CANOPEN_SLAVE_EXCEED_MAXIMUM, controllerCANopenSlaveMaxLimitation);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, strExceedMaximum, child.ObjectGuid);
                }
            }

            return ret;
        }

        /// <summary>
        /// For each CAN bus directly under the root controller, counts the CANopen managers among
        /// its direct children and compares the count with the manager limit. Each message points at the CAN bus.
        /// </summary>
        protected virtual bool ValidateCANopenManagerNumber(IDeviceObject deviceObj, IValidationResult result)
        {
            var ret = true;

            if (deviceObj == null) return ret;

            var node = PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);

            Guid rootControllerGuid = PSHelper.GetRootControllerGuid(node.ObjectGuid, node.ProjectHandle);

            // Only direct children of the root controller are examined, and under each CAN bus
            // only its direct children are counted.
            foreach (var child in PSHelper.GetChildren(node.ProjectHandle, rootControllerGuid))
            {
                var childObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(child);
                if (DeviceTypeHelper.IsSameDevice(childObj, CANBUS_DEVICE_TYPE, AXDeviceConstants.CANBUS_ID))
                {
                    var subChildren = PSHelper.GetChildren(child.ProjectHandle, child.ObjectGuid);
                    var manager = 0;
                    foreach (var subchild in subChildren)
                    {
                        var subchildObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(subchild);
                        if (DeviceTypeHelper.IsSameDevice(subchildObj, CANOPEN_MANAGER_DEVICE_TYPE, AXDeviceConstants.CANOPEN_MANAGER_ID))
                            manager++;
                    }

                    // Example: a limit of 1 with two managers under one bus gives an error on that
                    // bus; a limit of -1 skips the check whatever the count.
                    if ((manager > controllerCANopenManagerMaxLimitation)
                        && (controllerCANopenManagerMaxLimitation >= 0))
                    {
                        ret = false;
                        var strExceedMaximum = string.Format(CultureInfo.CurrentCulture, Resource.VALIDATOR_ERROR_MSG_CANOPEN_MANAGER_EXCEED_MAXIMUM, controllerCANopenManagerMaxLimitation);
                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, strExceedMaximum, child.ObjectGuid);
                    }

                }
            }

            return ret;
        }

        /// <summary>
        /// Returns true only when the device has an identification and the repository has an
        /// adapter property whose fieldbus type is LocalBus. A null device, a missing
        /// identification or a missing property gives false.
        /// </summary>
        private bool IsLocalBus(IDeviceObject5 deviceObj)
        {
            var id = deviceObj?.DeviceIdentificationNoSimulation;
            if (id == null)
                return false;
            IDiaFieldbusAdapterProperty prop;
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out prop))
                return false;

            return prop.FieldbusType == FBusType.LocalBus;
        }

        /// <summary>
        /// Among the root controller's direct children, each NC CPU sets hasNdtProgram and its
        /// first sorted child decides isLocalBus. Every descendant reported as a local bus adds to
        /// one count shared across all NC CPUs. With no NC CPU the method returns true and adds no
        /// message.
        /// </summary>
        protected virtual bool ValidateLocalBusNumber(IDeviceObject5 deviceObj, IValidationResult result)
        {
            var ret = true;

            if (deviceObj == null) return ret;

            var node = PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);

            Guid rootControllerGuid = PSHelper.GetRootControllerGuid(node.ObjectGuid, node.ProjectHandle);

            var rootChildren = PSHelper.GetChildren(node.ProjectHandle, rootControllerGuid);
            var numOfLocalBus = 0;
            var hasNdtProgram = false;
            var isLocalBus = true;
            foreach (var child in rootChildren)
            {
                var childObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(child);
                if (DeviceTypeHelper.IsSameDeviceType(childObj, NC_CPU_DEVICE_TYPE))
                {
                    var subChildren = PSHelper.GetSortedChildren(child.ProjectHandle, child.ObjectGuid);
                    hasNdtProgram = true;
                    if (subChildren.Any())
                    {
                        var subIdentificationChild = APEnvironment.DeviceObjectHelper.GetDeviceObject(subChildren[0].ObjectGuid) as
                            IDeviceObject5;
                        // Each NC CPU that has children overwrites isLocalBus, so the last such NC
                        // CPU decides the value. An NC CPU without children keeps the previous
                        // value, which starts as true.
                        isLocalBus = IsLocalBus(subIdentificationChild);
                    }
                    var sortedChildren = PSHelper.GetAllChildren<IDeviceObject>(child.ProjectHandle, child.ObjectGuid);
                    foreach (var grandChild in sortedChildren)
                    {
                        var subIdentificationChild = APEnvironment.DeviceObjectHelper.GetDeviceObject(grandChild) as IDeviceObject5;
                        if (IsLocalBus(subIdentificationChild))
                        {
                            numOfLocalBus++;
                        }
                    }
                }
            }
            if (!hasNdtProgram)
                return ret;

            // Exactly one local bus must exist in total. Example: two NC CPUs each holding one
            // local bus give a count of 2 and an error. An NC CPU whose first child is not a local
            // bus also fails even if the count is 1.
            if (!isLocalBus || numOfLocalBus != 1)
            {
                ret = false;
                var strExceedMaximum = string.Format(CultureInfo.CurrentCulture, Resource.VALIDATOR_ERROR_MSG_AX5_LOCAL_BUS_ERROR, deviceObj.MetaObject.Name, deviceObj.DeviceIdentificationNoSimulation.Type,
                    deviceObj.DeviceIdentificationNoSimulation.Id);
                // The message names the validated device and its type and id, and is attached to
                // that device's node rather than to the NC CPU.
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, strExceedMaximum, node.ObjectGuid);
            }
            return ret;
        }
    }
}
