/*
 * Intercepts ResetEquality(devices) for enhanced target devices. When the passed list holds the
 * same elements in the same order as the configured devices, it calls ScanControlEx's
 * parameterless ResetEquality and skips the original. Any other list goes to the original.
 */
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "ResetEquality")]
    public static class ResetEqualityPatch
    {

        private static bool Prefix(object __instance, LList<ScannedDevice> devices)
        {
            if (!__instance.IsScanEnhanceTargetDevice(out var scanControl))
            {
                return true;
            }

            // SequenceEqual compares element by element using default equality, so order matters
            // and lists of different lengths never match.
            var areSame = scanControl.ConfigDevices.SequenceEqual(devices);
            if (!areSame)
            {
                return true;
            }

            scanControl.ResetEquality();

            return false;
        }

    }
}
