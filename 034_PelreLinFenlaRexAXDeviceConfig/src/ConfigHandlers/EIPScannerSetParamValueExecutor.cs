/*
 * For an EIP scanner, temporarily replaces the product code and vendor code values in an operation
 * with those of the operational sibling EIP adapter. Execute saves the original values in instance
 * fields before overwriting them. CleanUp writes the saved values back and resets the fields. The
 * two calls must be paired on the same operation, because a second Execute before CleanUp would
 * overwrite the saved originals.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.Validators;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    public class EIPScannerSetParamValueExecutor : ISetParamValueExecutor
    {
        /// <summary>
        /// Original values from the last Execute. Each stays null if its parameter path was not
        /// found.
        /// </summary>
        protected string LastProductCode = null;
        protected string LastVendorCode = null;
        /// <summary>
        /// True only between an Execute that found an operational adapter and the next CleanUp.
        /// </summary>
        protected bool IsParamModified = false;

        public bool GetMatch(IDeviceObject16 deviceObject, int triggerEventType)
        {
            // Matches only trigger event type 2 on a device that IsSameDevice identifies as the
            // EIP scanner.
            return deviceObject != null 
                && APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject, 100, AXDeviceConstants.EIP_SCANNER_ID) 
                && triggerEventType == 2;
        }

        public void Execute(IDeviceObject16 deviceObject, IConfigOperation op)
        {
            if(deviceObject == null || op == null) {
                return;
            }

            var allNodes = APEnvironment.PSHelper.FindNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle);
            // Sibling adapters are looked for among the nodes that FindNode returns for the
            // scanner's guid and project.
            var siblingAdapters = Utility.FindSiblingEIPAdapters(allNodes);
            // With no sibling adapter or no operational adapter, nothing is changed and the flag
            // stays false, so CleanUp returns at once.
            if(!siblingAdapters.Any()) {
                return;
            }

            var operationalAdapter = Utility.GetOperationalAdapter(siblingAdapters);
            if(operationalAdapter == null) {
                return;
            }

            var adpValParam = Utility.GetAdapterValidationParameter(operationalAdapter);
            foreach(var paramSet in op.ParamSetList) {
                if(paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH) == AXDeviceConstants.SCANNER_PARAM_PRODUCT_CODE) {
                    LastProductCode = paramSet.GetValue(DeviceConfigDataBase.PARAM_VALUE);
                    (paramSet as IConfigParamSet2).SetValue(DeviceConfigDataBase.PARAM_VALUE, adpValParam.ProductCode);
                } else if(paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH) == AXDeviceConstants.SCANNER_PARAM_VENDOR_CODE) {
                    LastVendorCode = paramSet.GetValue(DeviceConfigDataBase.PARAM_VALUE);
                    (paramSet as IConfigParamSet2).SetValue(DeviceConfigDataBase.PARAM_VALUE, adpValParam.VendorId);
                }
            }

            // Set even when no parameter path matched. CleanUp then loops but restores nothing.
            IsParamModified = true;
        }

        public void CleanUp(IConfigOperation op)
        { 
            if(op == null || !IsParamModified) {
                return;
            }

            foreach(var paramSet in op.ParamSetList) {
                if(paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH) == AXDeviceConstants.SCANNER_PARAM_PRODUCT_CODE) {
                    (paramSet as IConfigParamSet2).SetValue(DeviceConfigDataBase.PARAM_VALUE, LastProductCode);
                } else if(paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH) == AXDeviceConstants.SCANNER_PARAM_VENDOR_CODE) {
                    (paramSet as IConfigParamSet2).SetValue(DeviceConfigDataBase.PARAM_VALUE, LastVendorCode);
                }
            }

            // Clearing the state stops a later CleanUp, without a new Execute, from writing back
            // stale values.
            LastProductCode = null;
            LastVendorCode = null;
            IsParamModified = false;
        }
    }
}
