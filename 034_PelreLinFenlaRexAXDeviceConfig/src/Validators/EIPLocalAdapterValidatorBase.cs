/*
 * Checks that the product code set on an EtherNet/IP local adapter equals the product code that
 * the device configuration data expects for the controller above it. The virtual overload skips
 * missing, disabled or build-excluded objects and fetches the associations registered for the
 * post-object-added event. For each association listing a matching controller, it hands over to
 * the private overload. That overload reads the expected value from the association's parameter
 * sets, compares it with the adapter's actual setting and adds a warning on mismatch.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    using System;
    using System.Globalization;
    using System.Linq;
    using ConfigData;
    using Core.Interface;
    using Core.Utilities;
    using FenlaRex.Devices.Interface;
    using Resources;
    using Helpers;
    using Itf;
    using Itf.ConfigHandlers;
    using Token;
    using Utilities;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    public class EIPLocalAdapterValidatorBase
    {
        public EIPLocalAdapterValidatorBase()
        {
        }

        protected virtual bool ValidateProductCode(IDeviceObject16 deviceObj, IDeviceObject5 controllerObj, IValidationResult result)
        {
            bool bRet = true;

            if ((deviceObj == null) || (controllerObj == null))
            {
                return bRet;
            }

            if (deviceObj.Disable || APEnvironment.ObjectHelper.IsExcludedFromBuild(deviceObj.MetaObject))
            {
                return true;
            }

            var deviceCfgDataSvc = DeviceConfigData.Instance();

            var associationList = deviceCfgDataSvc.GetAssociationList(deviceObj, TriggerEventType.PostObjectAdded);

            // Each matching association overwrites bRet, so the returned value comes from the last
            // association that matched, while warnings added for earlier ones stay in result. With
            // no matching association the result stays true.
            foreach (DeviceAssociation assoItem in associationList)
            {
                if (assoItem.Controllers.Any(controller => deviceCfgDataSvc.IsMatchDevice(controller, controllerObj.DeviceIdentificationNoSimulation)))
                {
                    bRet = ValidateProductCode(assoItem, deviceObj, controllerObj, result);
                }
            }

            return bRet;
        }


        private bool ValidateProductCode(IDeviceAssociation assoItem, IDeviceObject deviceObj, IDeviceObject5 controllerObj, IValidationResult result)
        {
            bool bRet = true;

            // Per target operation, only the first parameter set whose path is the product-code
            // path is inspected. The break ends the inner loop on a match or after the warning,
            // and the next operation is then checked.
            foreach (var op in assoItem.TargetOperations)
            {
                foreach (var paramSet in op.ParamSetList)
                {
                    string path = paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH);

                    if (path.Equals(AXDeviceConstants.ADAPTER_CONFIG_PARAM_PRODUCT_CODE, StringComparison.OrdinalIgnoreCase))
                    {
                        var deviceSetting = Utility.GetAdapterParameter(deviceObj, paramSet, path);
                        string dependentAdapterProdCode = paramSet.GetValue(DeviceConfigDataBase.PARAM_VALUE);

                        // The comparison ignores case, so an expected "1a2b" passes against a
                        // setting of "1A2B".
                        if (dependentAdapterProdCode.Equals(deviceSetting.Value, StringComparison.OrdinalIgnoreCase))
                        {
                            break;
                        }

                        // A mismatch is reported as a warning, not an error. The message names the
                        // controller, its non-simulation type and id, and the expected code, and
                        // it is attached to the adapter object.
                        bRet = false;

                        var warningString = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_MSG_NOT_MATCH_EIP_ADAPTER_PRODUCT_CODE,
                            controllerObj.MetaObject.Name,
                            controllerObj.DeviceIdentificationNoSimulation.Type,
                            controllerObj.DeviceIdentificationNoSimulation.Id,
                            dependentAdapterProdCode);

                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, warningString, deviceObj.MetaObject.ObjectGuid);
                        
                        break;
                    }
                }
            }

            return bRet;
        }
    }
}
