/*
 * Before the EtherCAT master editor page's handle is destroyed, removes its OnOperatingChange
 * handler from AfterApplicationDownload2, so the online manager stops holding and calling the
 * page. This pairs with the subscription made when the handle is created. The original
 * OnHandleDestroyed always runs.
 */
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{318065ED-4F15-479B-B482-1EEDE12378BF}", "PELTELOR.ElreVia.Ethercat.EthercatMasterEditorPage", "OnHandleDestroyed")]
    internal static class EtherCATMasterEditorPageOnHandleDestroyedPatch
    {
        static IOnlineManager8 OnlineMgr => PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr as IOnlineManager8;

        static bool Prefix(object __instance)
        {
            var provider = Reflection.GetPrivateMethodInfo(__instance, "OnOperatingChange");

            OnlineMgr.AfterApplicationDownload2 -= (AfterApplicationDownload2EventHandler)provider.CreateDelegate(typeof(AfterApplicationDownload2EventHandler), __instance);

            return true;
        }
    }
}
