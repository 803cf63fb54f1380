/*
 * Claims one device type in compile validation and checks its distributed clock cycle time by the
 * rules of its root controller. GetMatch accepts only devices equal to DEVICE_TYPE and DEVICE_ID.
 * ValidateAfterCompile resolves the root controller and passes without checking unless the device
 * repository knows both the controller and this device as its adapter. Otherwise it hands the work
 * to a DistributedClockCycleTimeValidator chosen by controller series.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{

    /// <summary>
    /// Validate AX's DC cycle time parameter.
    /// </summary>
    [TypeGuid("{CE55AE3B-E56F-46D1-9A4E-6036790A711A}")]
    public class DCCycleTimeValidator : CompileValidatorBase
    {
        private const int DEVICE_TYPE = 64;
        private const string DEVICE_ID= "16f7 0290";

        public override MatchCode GetMatch(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id)
        {
            if(!APEnvironment.DeviceTypeHelper.IsSameDevice(id, DEVICE_TYPE, DEVICE_ID))
            {
                return MatchCode.Unknown;
            }

            return MatchCode.Device;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            if (deviceObj == null)
            {
                throw new ArgumentNullException("deviceObj");
            }

            // The controller at the root of the project tree decides which rules apply, so its
            // identification is what the repository is asked about.
            Guid pcDeviceGuid = APEnvironment.PSHelper.GetRootControllerGuid(
                deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            var controllerId = APEnvironment.DeviceObjectHelper.GetDeviceId(
                deviceObj.MetaObject.ProjectHandle, pcDeviceGuid);
            IDiaDeviceProperty deviceProperty;
            // A missing controller ID or a missing repository entry means there is nothing to
            // check against, so validation passes instead of failing.
            if (controllerId == null || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(controllerId, out deviceProperty))
            {
                return true;
            }

            IDiaFieldbusAdapterProperty adapterProperty;
            if(!APEnvironment.DiaDeviceRepo.GetAdapterProperty(controllerId, (deviceObj as IDeviceObject5).DeviceIdentificationNoSimulation, false, false, out adapterProperty))
            {
                return true;
            }

            return CreateCycleTimeValidator(controllerId, deviceObj as IDeviceObject16).Validate(result);
        }

        private DistributedClockCycleTimeValidator CreateCycleTimeValidator(PELTELOR.ElreVia.Core.Device.IDeviceIdentification controllerId,
            IDeviceObject16 deviceObj)
        {
            // AX5 controllers get the AX5 subclass and any other controller gets the base class.
            // The base class's own IsMatchedDevice then limits validation to AX3 controllers other
            // than AX332.
            if (APEnvironment.DeviceTypeHelper.IsSameDevice(controllerId, Core.Interface.Constants.DeviceTypeConstants.AX5_DEVICE_SERIES))
            {
                return new AX5DistributedClockCycleTimeValidator(deviceObj);
            }
            else
            {
                return new DistributedClockCycleTimeValidator(deviceObj);
            }
        }
    }
}
