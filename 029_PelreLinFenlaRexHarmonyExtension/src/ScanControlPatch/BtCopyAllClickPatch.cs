/*
 * Replaces the Copy All button handler for scan-enhance target controls, and falls back to the
 * original when either device list is null. ConfigDevices is rebuilt as recursive copies of the
 * filtered devices, each a ScannedDeviceEx with alias-enable parameters added. The list is then
 * sorted with ScanComparer before equality is reset and the list is refreshed.
 */
using PELTELOR.ElreVia.DeviceScan;

using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "_btCopyAll_Click")]
    public static class BtCopyAllClickPatch
    {
        public static bool Prefix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControl))
            {
                return true;
            }

            if (scanControl.FilteredDevices == null || scanControl.ConfigDevices == null)
            {
                return true;
            }

            scanControl.ConfigStructChanged = true;
            scanControl.ConfigDevices.Clear();

            foreach (ScannedDevice device in scanControl.FilteredDevices)
            {
                ScannedDeviceEx newScannedDevice = new ScannedDeviceEx();
                ScannedDeviceHelper.CopyToRecursive(device, newScannedDevice, true);
                newScannedDevice.AddEnableAliasParameters();
                scanControl.ConfigDevices.Add(newScannedDevice);
            }

            // Sorting happens once, after all copies are added, so the order in which they were
            // added does not matter.
            scanControl.ConfigDevices.Sort(new ScanComparer());
            scanControl.ResetEquality();
            scanControl.RefreshDeviceList();
            return false;
        }
    }
}
