/*
 * Before the form's InitializeComponent runs, this calls Utilities.DeviceScanBlockingHandler for
 * forms matched by Utilities.IsScanEnhanceTargetDevice, unless
 * Utilities.IsExecuteScanByECATDiagnosis is set. The original method always runs afterwards.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.DeviceScan;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanForm", "InitializeComponent")]
    public static class InitializeComponentPatch
    {
        static void Prefix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out DeviceScanForm _))
            {
                return;
            }

            if (!Utilities.IsExecuteScanByECATDiagnosis)
            {
                Utilities.DeviceScanBlockingHandler();
            }
        }
    }
}
