/*
 * Before the EtherCAT master editor page creates its handle, subscribes the page's private
 * OnOperatingChange method to the online manager's AfterApplicationDownload2 event. It removes the
 * handler and then adds it, so the page keeps one subscription even if the handle is created more
 * than once. This works because delegates over the same instance and method compare equal when
 * removed.
 */
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{318065ED-4F15-479B-B482-1EEDE12378BF}", "PELTELOR.ElreVia.Ethercat.EthercatMasterEditorPage", "OnHandleCreated")]
    internal static class EtherCATMasterEditorPageOnHandleCreatedPatch
    {
        static IOnlineManager8 OnlineMgr => PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr as IOnlineManager8;

        static bool Prefix(object __instance)
        {
            var provider = Reflection.GetPrivateMethodInfo(__instance, "OnOperatingChange");

            OnlineMgr.AfterApplicationDownload2 -= (AfterApplicationDownload2EventHandler)provider.CreateDelegate(typeof(AfterApplicationDownload2EventHandler), __instance);

            OnlineMgr.AfterApplicationDownload2 += (AfterApplicationDownload2EventHandler)provider.CreateDelegate(typeof(AfterApplicationDownload2EventHandler), __instance);

            return true;
        }
    }
}
