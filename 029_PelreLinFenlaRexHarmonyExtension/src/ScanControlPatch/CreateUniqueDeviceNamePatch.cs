/*
 * Adjusts device naming for enhanced target devices. Junctions and type-0 devices, such as
 * empty-slot placeholders, skip the original naming entirely. Fixed devices with a parent get the
 * parent's trailing number appended before the original runs. Every other device uses the original
 * naming unchanged.
 */
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Utilities;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "CreateUniqueDeviceName")]
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", new[] {typeof(ScannedDevice), typeof(LList<string>)})]
    public static class CreateUniqueDeviceNamePatch
    {
        private const string UNDERLINE = "_";

        private static bool Prefix(object __instance, ScannedDevice deviceToChange, LList<string> liNames)
        {
            if (!__instance.IsScanEnhanceTargetDevice(out var scanControl))
            {
                return true;
            }

            // Returning false leaves the name as it is, because the original is skipped.
            if (deviceToChange is ScannedJunctionEx || deviceToChange.iDeviceType == 0)
            {
                return false;
            }

            var scannedDeviceEx = deviceToChange as ScannedDeviceEx;
            if (scannedDeviceEx is null || !scannedDeviceEx.FixedDevice)
            {
                return true;
            }

            return CreateUniqueFixedDeviceName(scannedDeviceEx);
        }

        // This always returns true, so the original CreateUniqueDeviceName still runs after any
        // suffix is added.
        private static bool CreateUniqueFixedDeviceName(ScannedDeviceEx scannedDeviceEx)
        {
            if (scannedDeviceEx.ParentScannedDevice is null)
            {
                return true;
            }

            var parentName = scannedDeviceEx.ParentScannedDevice.DeviceName;
            // Matches up to nine trailing digits. Because zero digits are allowed, the match
            // succeeds even for a name ending in a letter and then yields an empty value.
            var pattern = new Regex(@"\d{0,9}$");
            var match = pattern.Match(parentName);
            if (!match.Success)
            {
                return true;
            }

            var matchedGroup = match.Groups[0];
            // Example: parent "Rack12" gives "12", so device "Card" becomes "Card_12". Parent
            // "Rack007" gives 7, so the suffix is "_7". Parent "Rack" gives an empty match,
            // TryParse fails, and the name is unchanged.
            if (matchedGroup is null || !int.TryParse(matchedGroup.Value, out var matchCount))
            {
                return true;
            }

            scannedDeviceEx.DeviceName += UNDERLINE + matchCount;

            return true;
        }
    }
}
