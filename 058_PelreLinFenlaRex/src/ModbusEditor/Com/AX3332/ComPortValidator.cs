/*
 * Runs the same post-compile serial checks as the AX2 validator, for COM adapters under an AX332
 * controller. It matches the same version-2 COM adapter identification. It uses the data-bits
 * check inherited from ValidatorBase, which is not overridden here, and it checks the port type
 * and id against the AX332 adapter constant.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.Com.AX3332
{
    [TypeGuid("{6A19050F-C016-4ECB-A194-45E95A1F1099}")]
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

            if (!Utilities.Instance.IsComAdatperUnderAX332(deviceObj))
            {
                return success;
            }
            // Both checks always run, because each call comes before the &&; any failure makes the
            // result false.
            success = ValidateDataBits(deviceObj, result) && success;
            success = ValidateComPortTypeAndId(deviceObj, result, CommonConstants.MODBUS_COM_ADAPTER_AX332) && success;
            return success;
        }
    }
}
