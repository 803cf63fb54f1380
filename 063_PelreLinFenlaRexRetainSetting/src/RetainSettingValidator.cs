/*
 * Checks the retain and persistent memory settings of the active application after a compile and
 * reports problems. ValidateAfterCompile first reads the retain setting info and range-checks the
 * configured start address, writing any error straight into result. Unless the persistent GVL
 * service supports the new mode, it then runs per-variable checks over the variables that have a
 * persistent memory address. Those checks, and the check for persistent variables without an
 * address, collect warnings into one local list that is merged into result at the end. The return
 * value reflects only that list, so on this path a start-address error alone yields false.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.RetainSetting.Resources;
using PelreLin.FenlaRex.RetainSetting.Validator;

namespace PelreLin.FenlaRex.RetainSetting
{
    [TypeGuid("{EF12FF26-D2EC-4010-8799-5E919E94E36C}")]
    public class RetainSettingValidator : BaseValidator, ICompileValidator
    {
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            RetainSettingInfo settingInfo;
            // Without retain setting info nothing is checked, not even the start-address range,
            // and false is returned.
            if (!RetainSettingHelper.TryGetRetainSettingInfo(Utilities.ActiveApplication, out settingInfo))
            {
                return false;
            }
            ValidateConfigStartAddrRange(deviceObj, result, settingInfo.StartAddress, settingInfo.DeafultStartAddress, settingInfo.DeafultEndAddress);
            // When the new mode is supported, only the start-address range check above runs, and
            // the method reports true whatever that check found.
            if (APEnvironment.CreatePersistentGVLService().CanSupportNewMode())
            {
                return true;
            }
            if (deviceObj == null)
            {
                return false;
            }
            IDiaDeviceProperty deviceProperty;
            // A device whose property can't be found in the repository ends validation with false
            // before any variable is checked.
            if(!APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceObj.DeviceIdentification, out deviceProperty))
            {
                return false;
            }
            var context = APEnvironment.LanguageModelMgr.GetCompileContext(Utilities.ActiveApplication);
            if (context == null)
            {
                return false;
            }
            var assignedVars = RetainSettingHelper.GetAssginedPerstMemAddrInfo(context, true);
            List<BaseValidator.Message> messages = new List<BaseValidator.Message>();
            foreach (var assigned in assignedVars)
            {
                // Both start and end address must be set for any per-variable check. If either is
                // null the loop adds nothing, and only the missing-address check below contributes
                // messages.
                if (settingInfo.StartAddress != null)
                {
                    if (settingInfo.EndAddress != null)
                    {
                        ValidateAddressOutOfRange(settingInfo.StartAddress.Value, settingInfo.EndAddress.Value, messages, assigned,
                            Resource.VALIDATE_SETTING_EXCEED_ALLOCATE_ABLE_SPACE);
                        ValidateAddressOverlap(assignedVars, messages, assigned);
                        ValidateAddressFormat(messages, assigned);
                        ValidateVarDataType(deviceObj, messages, assigned);
                        //mdev は配置指定(AT)の整数倍となるよう自動繰り上げしているため必要無く、また原始型は整数倍制約がないため、DUTの場合のみ検証対象とする。
                        if (settingInfo.MAddressAlign.HasValue)
                        {
                            ValidateDUTAlign(deviceObj, messages, assigned, settingInfo.MAddressAlign.Value);
                        }
                    }
                }
            }
            // Runs once, outside the loop and independent of the address settings, so it can warn
            // even when no variable has an address assigned.
            ValidatePersistentVarWithoutMAddress(context, messages);
            MergeMessages(result, messages);
            // True only when at least one message was collected in this method; errors the range
            // check added directly to result are not counted.
            return messages.Any();
        }

        private void ValidateDUTAlign(IDeviceObject deviceObj, ICollection<BaseValidator.Message> messages, RetainSettingHelper.VarAssignedMemory assigned, uint mAlign)
        {
            //mdev 非対応機種、DUT以外、M位置情報がnull、アライン情報０の場合、検証対象外
            if (!RetainSettingHelper.IsDUTSupported(deviceObj) || assigned ==null || messages == null || mAlign == 0)
            {
                // Returning here before the modulo below also keeps StartPos % mAlign from
                // dividing by zero.
                return;
            }
            // Only user-defined (DUT) types are checked. Example: StartPos 10 with mAlign 4 leaves
            // remainder 2, so a warning naming the variable, 4 and 10 is added; StartPos 12
            // passes.
            if (assigned.CompiledType.DeRefType.Class == TypeClass.Userdef &&
                assigned.StartPos % mAlign != 0)
            {
                string msg = string.Format(Resource.DUT_MADDRESS_NOT_ALIGNED, assigned.Name, mAlign, assigned.StartPos);
                messages.Add(new BaseValidator.Message(Severity.Warning, msg, assigned.ObjectGuid, assigned.SourcePosition, assigned.PouName));
            }
        }

        private void ValidateConfigStartAddrRange(IDeviceObject deviceObj, IValidationResult result, uint? startAddr, uint? defaultStartAddr, uint? defaultEndAddr)
        {
            //Begin Phase7.5_20250930_連続する永続変数領域の起点変更
            if (defaultStartAddr.HasValue)
            {
                bool configMode = Utilities.GetUpsMode(deviceObj);
                // In UPS mode the lower bound drops to 0; otherwise the default start stays.
                // Example: with defaults 100 to 200, a start of 50 is an error without UPS mode
                // but accepted with it.
                defaultStartAddr = Utilities.GetMinStartAddress(defaultStartAddr.Value, configMode);
            }
            // These are lifted nullable comparisons: if startAddr or the bound on that side is
            // null, that comparison is false, so a null start address never produces an error.
            if (startAddr < defaultStartAddr || startAddr > defaultEndAddr)
            //End Phase7.5_20250930_連続する永続変数領域の起点変更
            {
                // The message is formatted with the invariant culture and reports the possibly
                // lowered lower bound, not the raw default; it is attached to the device object.
                string val = string.Format(CultureInfo.InvariantCulture, Resource.PARAM_VAIDATION_ERR_OUT_RANGE, Resource.RETAIN_SETTING_START_MEMORY_ADDRESS_LABEL, defaultStartAddr, defaultEndAddr);
                ValidationHelper.AddMessage(result, Severity.Error, val, deviceObj.MetaObject.ObjectGuid);
            }
        }
        private void ValidatePersistentVarWithoutMAddress(ICompileContextCommon context, ICollection<BaseValidator.Message> messages)
        {
            // Each persistent variable with no memory address gets one warning naming its POU and
            // the variable.
            var varInfo = RetainSettingHelper.GetPerstWithoutMemAddr(context);
            foreach (var assigned in varInfo)
            {
                string msg = string.Format(Resource.RETAIN_SETTING_PERSISTENT_WITHOUT_MADDRESS, assigned.PouName, assigned.Name);
                messages.Add(new BaseValidator.Message(Severity.Warning, msg, assigned.ObjectGuid, assigned.SourcePosition, assigned.PouName));
            }
        }
    }
}
