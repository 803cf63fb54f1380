/*
 * Provides the base power-budget validator for controllers reached through LAN fieldbus adapters
 * other than Id.Type 65, and passes AX5-series controllers untouched. After compile it resolves
 * the controller from the project tree and calls Validate. Validate starts from the controller's
 * own CurrentConsumption, then folds each local device that has a repository entry into running
 * sums through ComputeSingleDevice. Two warnings can result: consumption exceeding supply, or too
 * many AIO devices beside a System device with the AS_PS02A product code. The virtual members let
 * AX5HWConfigValidator replace matching and validation.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    using System;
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

    [TypeGuid("{BD5108C5-5471-4A7D-BEC4-CDD81F361657}")]
    internal class HWConfigValidator : IHWConfigValidator
    {
        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaFieldbusAdapterProperty propFieldbus;
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out propFieldbus))
            {
                // Non-LAN adapters and LAN adapters with Id.Type 65 get Unknown here. Every other
                // LAN adapter gets the Common match.
                if (propFieldbus.FieldbusType != FBusType.LAN || propFieldbus.Id.Type == 65)
                {
                    return MatchCode.Unknown;
                }

                return MatchCode.Common;
            }

            return MatchCode.Unknown;
        }

        public virtual bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            IPSNode deviceNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            if (deviceNode == null || deviceNode.ParentNode == null)
            {
                return true;
            }

            // The controller guid is taken from the node's ancestry, so validation always covers
            // the whole controller, not only the compiled object.
            IDevice controller = APEnvironment.DiaDeviceMgr.FindDevice(APEnvironment.PSHelper.GetControllerGuid(deviceNode));
            return Validate(controller, result);
        }

        public virtual bool Validate(IDevice device, IValidationResult result)
        {
            var controller = device as IController;

            // Non-controllers and AX5-series controllers pass immediately in this class.
            if (controller == null || APEnvironment.DeviceTypeHelper.IsSameDevice(controller.Id, Core.Interface.Constants.DeviceTypeConstants.AX5_DEVICE_SERIES))
            {
                return true;
            }

            IDiaDeviceProperty deviceProp;
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(controller.Id, out deviceProp))
            {
                return true;
            }

            int maxPower;
            // A missing or non-numeric value leaves maxPower at 0. The controller's own
            // consumption is the starting value of the consumption sum.
            Int32.TryParse(deviceProp.AppearanceInfo.CurrentConsumption, out maxPower);
            
            var totalPower = 0;
            var pwrSupply = 0;
            var isPS02A = false;

            foreach (IDevice localDevice in controller.LocalDevices)
            {
                IDiaDeviceProperty deviceProperty;
                if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(localDevice.Id, out deviceProperty))
                {
                    continue;
                }

                // The arguments bind by position: pwrSupply receives the AIO count, totalPower the
                // supply side, and maxPower the consumption sum, which already holds the
                // controller's value.
                ComputeSingleDevice(deviceProperty, localDevice, ref isPS02A, ref pwrSupply, ref totalPower, ref maxPower);
            }

            bool bRet = true;

            // Example: a controller of 100, one power supply with CurrentOutput 500 and
            // consumption 10, and two modules of 200 each give maxPower 510 and totalPower 500, so
            // the warning fires. When totalPower is 0, nothing was added to the supply side and
            // the check is skipped.
            if (maxPower > totalPower && totalPower != 0)
            {
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, Resource.VALIDATOR_WARNING_MSG_EXCEED_POWER_SUPPLY);
                bRet = false;
            }

            // The AIO limit applies only when a System device with the AS_PS02A product code was
            // seen. pwrSupply holds the AIO count here.
            if (isPS02A && pwrSupply > AXDeviceConstants.AS_PS02A_MAX_AIO)
            {
                var warningString = String.Format(Resource.VALIDATOR_WARNING_MSG_POWER_SUPPLY_MAX_AIO, AXDeviceConstants.AS_PS02A_MAX_AIO);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, warningString);

                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Classifies one device by category. A PowerSupply adds its CurrentOutput to the supply
        /// side and its consumption to the consumption side. A System device adds its consumption
        /// to the supply side and may set isPS02A. Any other category adds to the consumption side.
        /// An AIO product type increments the counter regardless of category.
        /// </summary>
        private void ComputeSingleDevice(IDiaDeviceProperty deviceProperty, IDevice localDevice, ref bool isPS02A, ref int aioCount, ref int pwrConsumption, ref int totalConsumption)
        {
            int tmpTotalPower = 0;
            // A consumption value that cannot be parsed counts as 0.
            Int32.TryParse(deviceProperty.AppearanceInfo.CurrentConsumption, out tmpTotalPower);

            if (localDevice.Id.DeviceCategory == DeviceCategory.PowerSupply)
            {
                int tmpPwrSupply = 0;

                // An empty output adds nothing, and a non-numeric one adds 0 because TryParse
                // resets the value.
                if (!String.IsNullOrEmpty(deviceProperty.AppearanceInfo.CurrentOutput))
                {
                    Int32.TryParse(deviceProperty.AppearanceInfo.CurrentOutput, out tmpPwrSupply);
                    pwrConsumption += tmpPwrSupply;
                }
                totalConsumption += tmpTotalPower;
            }
            else if (localDevice.Id.DeviceCategory == DeviceCategory.System)
            {
                if (String.Equals(deviceProperty.Id.ProductCode, AXDeviceConstants.AS_PS02A_PRODUCT_CODE))
                {
                    isPS02A = true;
                }
                pwrConsumption += tmpTotalPower;
            }
            else
            {
                totalConsumption += tmpTotalPower;
            }

            if (localDevice.Id.ProductType == ProductType.AIO)
            {
                aioCount++;
            }
        }
    }
}
