/*
 * Replaces ScanControl's collection of devices that lack a device description whenever the
 * selected device is a scan-enhance target. Otherwise it lets the original method run. The prefix
 * walks the scanned-device tree depth first and appends to liMissing every device whose devsdesc
 * is null, unless Utilities reports it as an empty slot.
 */
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "CollectMissingDevDescs")]
    public static class CollectMissingDevDescsPatch
    {
        internal static bool Prefix(object __instance, LList<ScannedDevice> liMissing, LList<ScannedDevice> liDevices)
        {
            if (!Utilities.IsSelectedScanEnhanceTargetDevice())
                return true;

            foreach (ScannedDevice scannedDevice in liDevices)
            {
                if(scannedDevice.subDevices != null)
                {
                    // The recursion appends a device's sub-devices to liMissing before the parent
                    // device itself, so the list is filled child-first.
                    Prefix(__instance, liMissing, scannedDevice.subDevices);
                }

                if (scannedDevice.devsdesc == null && !Utilities.IsEmptySlot(scannedDevice))
                {
                    liMissing.Add(scannedDevice);
                }
            }
            // Returning false skips the original CollectMissingDevDescs, so liMissing holds only
            // what this walk added.
            return false;
        }
    }
}
