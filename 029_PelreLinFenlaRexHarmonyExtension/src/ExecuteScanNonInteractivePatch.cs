/*
 * Before ExecuteScanNonInteractive runs on a form matched by Utilities.IsScanEnhanceTargetDevice,
 * this sets Utilities.IsExecuteScanNonInteractive to true. The prefix returns nothing, so the
 * original method always runs afterwards.
 */
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanForm", "ExecuteScanNonInteractive")]
    public static class ExecuteScanNonInteractivePatch
    {
        static void Prefix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out DeviceScanForm _))
            {
                return;
            }
            Utilities.IsExecuteScanNonInteractive = true;
        }
    }
}
