/*
 * Intercepts mouse clicks on the scan control when it belongs to a scan-enhance target device.
 * Clicks on controls whose text equals the write-alias caption or the stop-write caption are
 * swallowed, so the original handler never sees them. Every other click, and every click on a
 * non-target device, passes through unchanged.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Core;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.PrjManager;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceScanExtension;
using PELTELOR.ElreVia.DeviceScanInterface;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.ObjectManagerExtension;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "control_MouseClick")]
    public static class control_MouseClickPatch
    {
        static bool Prefix(object __instance, object sender)
        {
            // The out parameter is not used here. Only the true or false answer decides whether
            // the patch applies at all.
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControlEx))
                return true;


            if (sender is Control control)
            {
                // Captions are compared ordinally, so a control whose text differs only in case or
                // culture is not matched and its click goes to the original handler.
                if (string.Equals(control.Text, Resource.BTN_CAPTION_WRITE_ALIAS, StringComparison.Ordinal) || string.Equals(control.Text, Resource.BTN_CAPTION_STOP_WRITE, StringComparison.Ordinal))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
