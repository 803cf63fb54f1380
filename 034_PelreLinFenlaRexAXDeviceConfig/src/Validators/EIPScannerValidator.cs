/*
 * Compile validation for the EIP scanner: GetMatch claims devices with EIP_SCANNER_ID and type
 * 100. ValidateAfterCompile checks that the scanner's product code and vendor code equal those of
 * the operational adapter among its sibling EIP adapters. Disabled or build-excluded scanners are
 * skipped, a version incompatibility with the controller ends the check early, and a missing
 * adapter is not an error. Each mismatch adds its own error naming both nodes and both values.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;


namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{

    /// <summary>
    /// Validating device after compile
    /// </summary>
    [TypeGuid("{9AB91581-C7CA-4D8C-A75E-CA9BDFD5AD7F}")]
    public class EIPScannerValidator : ICompileValidator
    {
        
        /// <summary>
        /// Check if the device is AXIO EIP scanner.
        /// </summary>
        /// <param name="id">Device ID.</param>
        /// <returns>EXACT_MATCH, if the device is the EIP scanner.</returns>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (id == null)
            {
                return MatchCode.Unknown;
            }
            if (id.Id == AXDeviceConstants.EIP_SCANNER_ID &&
                id.Type == 100)
            {
                return MatchCode.Device;
            }

            return MatchCode.Unknown;
        }


        /// <summary>
        /// Validate the device after compile.
        /// </summary>
        /// <param name="deviceObj">Device object.</param>
        /// <param name="result">Validation result.</param>
        /// <returns>True, if there is no error or warning.</returns>
        [ValidatorMethod(ValidatorMethodIdentifier.METHOD_IDENTIFIER_2011_09)]
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Unlike the local adapter validator, a null device fails here rather than passing.
            if (deviceObj == null)
            {
                return false;
            }

            // A disabled or build-excluded scanner passes without any check.
            if (deviceObj.Disable || 
                APEnvironment.ObjectHelper.IsExcludedFromBuild(deviceObj.MetaObject))
            {
                return true;
            }

            IPSNode psEipScannerNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            IPSNode psCtrlNode = APEnvironment.PSHelper.GetControllerNode(psEipScannerNode);
            IDeviceObject5 operatingDevObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(psCtrlNode) as IDeviceObject5;

            // A version incompatibility returns at once, so product and vendor codes are never
            // compared for such a scanner.
            if (!(Utility.ValidateIsCompatibleVersionDevice(operatingDevObj,
                psEipScannerNode, deviceObj as IDeviceObject16, result)))
            {
                return false;
            }

            IEnumerable<IDeviceObject> operationalAdapters = Utility.FindSiblingEIPAdapters(psEipScannerNode);

            // No sibling adapter, or none that GetOperationalAdapter returns, leaves nothing to
            // compare, and the scanner passes.
            if (!operationalAdapters.Any())
            {
                return true;
            }

            IDeviceObject operationalAdapter = Utility.GetOperationalAdapter(operationalAdapters);
            if (operationalAdapter == null)
            {
                return true;
            }

            // Both codes are read from the scanner's default connector and compared as strings, so
            // their formatting must match that of the adapter's values.
            string productCodeValue = Utility.GetDeviceParamValue(deviceObj,
                AXDeviceConstants.SCANNER_DEFAULT_CONNECTOR_ID, AXDeviceConstants.SCANNER_PARAM_PRODUCT_CODE_ID);

            string vendorCodeValue = Utility.GetDeviceParamValue(deviceObj,
                AXDeviceConstants.SCANNER_DEFAULT_CONNECTOR_ID, AXDeviceConstants.SCANNER_PARAM_VENDOR_CODE_ID);

            AdapterValidationParameter paraRes = Utility.GetAdapterValidationParameter(operationalAdapter);
            // If the adapter's identification cannot be read, validation fails without adding a
            // message here.
            if (paraRes == null)
            {
                return false;
            }

            var ret = true;
            var psEipAdapterNode = APEnvironment.PSHelper.FindNode(operationalAdapter.MetaObject.ObjectGuid,
                operationalAdapter.MetaObject.ProjectHandle);
            // OrdinalIgnoreCase makes "1A" and "1a" equal, but "01A" and "1A" still differ.
            if (!productCodeValue.Equals(paraRes.ProductCode, System.StringComparison.OrdinalIgnoreCase))
            {
                ret = false;
                string strProductCodeMsg = string.Format(CultureInfo.InvariantCulture,
                    Resource.VALIDATOR_ERROR_EIP_SCANNER_PRODUCT_CODE_MISMATCH, psEipScannerNode.GetFullName(),
                    productCodeValue, psEipAdapterNode.GetFullName(), paraRes.ProductCode);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, strProductCodeMsg,
                    deviceObj.MetaObject.ObjectGuid);
            }

            // The vendor check runs even after a product code mismatch, so both errors can be
            // reported together.
            if (!vendorCodeValue.Equals(paraRes.VendorId, System.StringComparison.OrdinalIgnoreCase))
            {
                ret = false;
                string strVendorNameMsg = string.Format(CultureInfo.InvariantCulture,
                    Resource.VALIDATOR_ERROR_EIP_SCANNER_VENDOR_CODE_MISMATCH, psEipScannerNode.GetFullName(),
                    vendorCodeValue, psEipAdapterNode.GetFullName(), paraRes.VendorId);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, strVendorNameMsg,
                    deviceObj.MetaObject.ObjectGuid);
            }

            return ret;
        }
    }
}
