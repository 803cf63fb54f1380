/*
 * Checks, after a device update, that the persistent retain variables assigned in the device's
 * applications lie inside the retain address range configured for that device. ValidateAfterUpdate
 * looks up the device's retain setting and walks each child application. For each one it picks a
 * compile or precompile context and hands it to Validate. Validate collects out-of-range messages
 * through the BaseValidator helpers and merges them into the shared validation result. The
 * returned flag is the OR of the per-application results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using _3S.PelreLin.DIAUtilities.Extensions;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.RetainSetting.PersistentGVLUpdater;
using PelreLin.FenlaRex.RetainSetting.Resources;
using PelreLin.FenlaRex.RetainSetting.Validator.PersistentGVLUpdater;

namespace PelreLin.FenlaRex.RetainSetting.Validator;

[TypeGuid("{D9B7A6E7-A001-4F7B-AD11-89DEF7761310}")]
public class AfterUpdateValidator : BaseValidator, IAfterUpdateValidator
{
    public bool ValidateAfterUpdate(IDeviceObject? deviceObj, IValidationResult result)
    {
        var generatorPluginExisted =
            APEnvironment.CreatePersistentGVLService () // 工程中有新增傳動固化生成插件，V1驗證插件不接手驗證
                         .CanSupportNewMode ();
        // When the new generation mode is supported, this returns true at once and adds nothing to
        // the result.
        if (generatorPluginExisted)
        {
            return true;
        }

        if (deviceObj == null || deviceObj.MetaObject == null)
        {
            return false;
        }

        if (!RetainSettingHelper.TryGetRetainSettingInfo(deviceObj.MetaObject.ObjectGuid, out var retainSettingInfo))
        {
            return false;
        }

        var applications = APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(
            deviceObj.MetaObject.ProjectHandle,
            deviceObj.MetaObject.ObjectGuid);
        if (applications == null)
        {
            return false;
        }

        var error = false;
        foreach (var application in applications)
        {
            try
            {
                // The full compile context is preferred and the precompile context is the
                // fallback; an application with neither is skipped.
                ICompileContextCommon? context =
                    (ICompileContextCommon)Utilities.LanguageModelMgr.GetCompileContext(application.ObjectGuid) ??
                    Utilities.LanguageModelMgr.GetPrecompileContext(application.ObjectGuid);
                if (context == null)
                {
                    continue;
                }

                // Using |= keeps the flag true once any application has produced messages, so a
                // later application with no messages cannot clear it.
                error |= Validate(context, retainSettingInfo, result);
            }
            catch (Exception ex)
            {
                // A failure in one application is logged and the loop moves on; error keeps
                // whatever earlier applications set.
                APEnvironment.LogWrapper.Error(LoggerExtensions.ToTypeFullName(this), ex.Message);
            }
        }

        return error;
    }

    private bool Validate(ICompileContextCommon? context, RetainSettingInfo retainSettingInfo, IValidationResult result)
    {
        var assignedMemories = RetainSettingHelper.GetAssginedPerstMemAddrInfo(context,
            false);

        var messages = new List<Message>();
        foreach (var assigned in assignedMemories)
        {
            // Both bounds must be configured; if either is missing, no message is produced and
            // Validate returns false.
            if (retainSettingInfo.StartAddress.HasValue && retainSettingInfo.EndAddress.HasValue)
            {
                ValidateAddressOutOfRange(retainSettingInfo.StartAddress.Value, retainSettingInfo.EndAddress.Value,
                    messages, assigned, Resource.CONVERT_EXCEED_ALLOCATE_ABLE_SPACE);
            }
        }


        MergeMessages(result, messages);
        return messages.Any();
    }
}
