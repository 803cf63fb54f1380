/*
 * Before the online application's DownloadInternal runs, asks the persistent GVL service to
 * download the persistent info file for that application, using the code and data ids of the
 * pending download. The attributes name the target type, the method and its (bool,
 * BootProjectTransferMode, IDownloadInfo) overload. Prefix returns true on every path, so the
 * original download always proceeds.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.GVLObject;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    [DiaAutoHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}", "PELTELOR.ElreVia.OnlineManager.OnlineApplication", "DownloadInternal")]
    [DiaAutoHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}", new Type[] { typeof(bool), typeof(BootProjectTransferMode), typeof(IDownloadInfo) }, new HarmonyLib.ArgumentType[] { HarmonyLib.ArgumentType.Normal, HarmonyLib.ArgumentType.Normal, HarmonyLib.ArgumentType.Normal })]
    internal static class OnlineApplicationDownloadPatch
    {
        private static void DownloadPersistentInfoFile(Guid appObjectGuid, IDownloadInfo dli)
        {
            var persistentGvlService = APEnvironment.PersistentGVLService;
            if (!persistentGvlService.IsNewMode())
            {
                return;
            }

            Guid codeId = dli.CodeId;
            Guid dataId = dli.DataId;

            persistentGvlService.DownloadPersistentInfoFile(appObjectGuid, codeId, dataId);
        }

        private static bool Prefix(object __instance, IDownloadInfo dli)
        {
            // An instance that is not an IOnlineApplication only skips the file step.
            if (!( __instance is IOnlineApplication onlineApplication))
            {
                return true;
            }
            DownloadPersistentInfoFile(onlineApplication.ApplicationGuid, dli);
            return true;
        }
    }
}
