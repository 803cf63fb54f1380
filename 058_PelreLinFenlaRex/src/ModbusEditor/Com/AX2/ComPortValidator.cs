/*
 * Runs post-compile checks on the serial settings of COM adapters that sit under an AX2
 * controller. GetMatch claims devices identified as a version-2 COM adapter; the platform can then
 * call ValidateAfterCompile for them. That method returns true without checks when the adapter is
 * not under AX2. Otherwise it runs the data-bits check and then the shared port type and id check
 * for the AXC adapter, adding an error message to the result for each failure.
 */
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.Com.AX2
{
    [TypeGuid("{65377CBD-1496-48E2-BC53-1DBC300BAF4C}")]
    public class ComPortValidator : ValidatorBase, ICompileValidator, IValidator
    {
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (Utilities.Instance.IsComAdapterV2(id))
            {
                return MatchCode.Device;
            }

            return MatchCode.Unknown;
        }

        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool success = true;

            if (!Utilities.Instance.IsComAdatperUnderAX2(deviceObj))
            {
                return success;
            }
            // Each check is called before the && so both always run and both report messages; the
            // results are combined, so one failure makes the method return false.
            success = ValidateDataBits(deviceObj, result) && success;
            success = ValidateComPortTypeAndId(deviceObj, result, CommonConstants.MODBUS_COM_ADAPTER_AXC) && success;
            return success;
        }

        protected override bool ValidateDataBits(IDeviceObject devObj, IValidationResult result)
        {
            // A missing device object is treated as passing, with no message added.
            if (devObj == null)
            {
                return true;
            }

            var strRtuDataBits = Utility.GetDeviceParamValue(devObj, 2, 6L);
            var strRtuParity = Utility.GetDeviceParamValue(devObj, 2, 7L);
            int dataBits, parity;
            // Only 7 data bits combined with no parity is rejected; a value that does not parse as
            // an integer passes. For example, 7 data bits with even parity passes, while 7 data
            // bits with no parity adds an error and returns false.
            if (int.TryParse(strRtuDataBits, out dataBits) && dataBits.Equals(ComConstants.RTU_DATA_BIT_7) &&
                int.TryParse(strRtuParity, out parity) && parity.Equals(ComConstants.RTU_PARITY_NONE))
            {
                string message = string.Format(Resources.ERROR_MSG_MODBUS_COM_DATA_BITS_7, CultureInfo.CurrentCulture);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, devObj.MetaObject.ObjectGuid);

                return false;
            }

            return true;
        }
    }
}
