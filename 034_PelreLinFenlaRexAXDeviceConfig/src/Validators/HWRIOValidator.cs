/*
 * Validates remote I/O couplers. GetMatch claims devices whose product type is RIO. Validate
 * checks the coupler's power budget with a detailed breakdown. ValidateAfterCompile first checks
 * digital I/O point and special-module limits, then runs a summary power check. Limits come from
 * device repository properties reached through three virtual accessors, which return the
 * APEnvironment services unless a subclass overrides them. Devices that are not couplers pass.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    using Core.Interface;
    using FenlaRex.Devices.Interface;
    using Resources;
    using Validators;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.PouHelper;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ErrorControl;
    using PELTELOR.ElreVia.Utilities;

    [TypeGuid("{A887F7C7-DA72-4A06-B20D-BDB4D3A35FF5}")]
    internal class HWRIOValidator : IHWConfigValidator
    {
        /// <summary>
        /// Matching, the limit checks and their messages all go through these accessors, so
        /// overriding one redirects every use of that service below.
        /// </summary>
        protected virtual Core.Utilities.IValidationHelper2 ValidationHelper
        {
            get { return APEnvironment.ValidationHelper; }
        }

        protected virtual IDiaDeviceRepository2 DiaDeviceRepo
        {
            get { return APEnvironment.DiaDeviceRepo; }
        }

        protected virtual Core.Utilities.IDeviceTypeHelper DeviceTypeHelper
        {
            get { return APEnvironment.DeviceTypeHelper; }
        }

        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaDeviceProperty propDevice;

            // Matching uses the device's own product type: RIO gets Common, while any other type
            // or an unknown id gets Unknown.
            if (DiaDeviceRepo.GetDeviceProperty(id, false, out propDevice))
            {
                if (propDevice.Id.ProductType != ProductType.RIO)
                {
                    return MatchCode.Unknown;
                }

                return MatchCode.Common;
            }

            return MatchCode.Unknown;
        }

        public virtual bool Validate(IDevice device, IValidationResult result)
        {
            return ActionValidate(device, result);
        }

        private bool ActionValidate(IDevice device, IValidationResult result)
        {
            if (device is ICoupler)
            {
                var coupler = device as ICoupler;

                bool bRet = true;

                // Validate uses the detailed power computation, whereas CompileValidate uses the
                // summary one.
                if (!CheckPower(coupler, result, computeDetailPower: true))
                {
                    bRet = false;
                }

                return bRet;
            }
            return true;
        }

        private bool CheckPower(ICoupler coupler, IValidationResult result, bool computeDetailPower)
        {
            int requiredPower, totalPower;

            // No consumption data, or a total of 0, means there is no budget to check, so
            // ValidateDevicesConsumption is never reached with a zero total.
            if (!Utility.TryGetDeviceConsumption(coupler.Id, out requiredPower, out totalPower, DiaDeviceRepo) || totalPower == 0)
            {
                return true;
            }

            // This call passes the class's own helper and repository, so overridden accessors also
            // reach the consumption check.
            return Utility.ValidateDevicesConsumption(result, coupler.InstanceId, coupler.Devices, requiredPower, totalPower, computeDetailPower, ValidationHelper, DiaDeviceRepo);
        }

        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            IPSNode node = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            if (node == null || node.ParentNode == null)
            {
                return true;
            }

            // The device looked up belongs to the compiled node itself, not to an ancestor. If it
            // is not a coupler, CompileValidate passes it.
            var controllerDevice = APEnvironment.DiaDeviceMgr.FindDevice(node.ObjectGuid);
            if (controllerDevice == null)
            {
                return true;
            }

            return CompileValidate(controllerDevice, result);
        }

        protected virtual bool CompileValidate(IDevice device, IValidationResult result)
        {
            if (device is ICoupler)
            {
                var coupler = device as ICoupler;

                bool bRet = true;
                // Both checks run even when the first fails, so one compile can report I/O,
                // special-module and power problems together.
                if (!CheckSpecialDeviceAndIoNum(coupler, result))
                {
                    bRet = false;
                }
                if (!CheckPower(coupler, result, computeDetailPower:false))
                {
                    bRet = false;
                }

                return bRet;
            }
            return true;
        }

        private bool CheckSpecialDeviceAndIoNum(ICoupler coupler, IValidationResult result)
        {
            IDiaValidateInfo validateInfo;

            if (!TryGetDeviceValidateInfo(coupler.Id, out validateInfo))
            {
                return true;
            }

            // A coupler without validate info, or whose info does not request the special-device
            // check, also skips the I/O point limit.
            if (!validateInfo.CheckSpecialDevice)
            {
                return true;
            }

            var maxIoNum = validateInfo.MaxIoNum;
            var maxSpecialDeviceNum = validateInfo.MaxSpecialDeviceNum;
            // The count starts from the coupler's own IoNum, and only DIO local devices add
            // theirs, while special devices are counted whatever their product type. Example:
            // MaxIoNum 64, coupler IoNum 0, and DIO modules of 32 and 48 give 80, which exceeds 64
            // and adds the DIO_POINT_EXCEED error.
            var rtuIoNum = validateInfo.IoNum;
            var specialDeviceCount = 0;

            foreach (var localDevice in coupler.Devices)
            {
                IDiaValidateInfo localValidateInfo;

                // A local device without a repository entry or validate info adds neither I/O
                // points nor a special-device count.
                if (!TryGetDeviceValidateInfo(localDevice.Id, out localValidateInfo))
                {
                    continue;
                }

                if (localDevice.Id.ProductType == ProductType.DIO)
                {
                    rtuIoNum += localValidateInfo.IoNum;
                }

                if (localValidateInfo.IsSpecialDevice)
                {
                    specialDeviceCount++;
                }
            }

            bool bRet = true;

            // Both limits are inclusive: a count equal to its maximum passes.
            if (rtuIoNum > maxIoNum)
            {
                ValidationHelper.AddMessage(result, Severity.Error, Resource.DIO_POINT_EXCEED, coupler.InstanceId);

                bRet = false;
            }

            if (specialDeviceCount > maxSpecialDeviceNum)
            {
                ValidationHelper.AddMessage(result, Severity.Error, Resource.SPECIAL_MODULE_EXCEED, coupler.InstanceId);

                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Returns false for a null id, a missing property, or a property whose ValidateInfo is
        /// null, and in each of these cases validateinfo ends up null.
        /// </summary>
        protected bool TryGetDeviceValidateInfo(IDeviceIdentification id, out IDiaValidateInfo validateinfo)
        {
            validateinfo = null;

            if (id == null)
            {
                return false;
            }

            IDiaDeviceProperty devProp;

            if (!DiaDeviceRepo.GetDeviceProperty(id, out devProp))
            {
                return false;
            }

            validateinfo = devProp.ValidateInfo;

            return validateinfo != null;
        }
    }
}
