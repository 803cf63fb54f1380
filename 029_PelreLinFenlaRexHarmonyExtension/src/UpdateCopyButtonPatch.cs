/*
 * Harmony postfix on DeviceScanForm.UpdateCopyButton that repeats the copy-button rule used by the
 * paint postfix. It also shows the ignore-unknown-devices control only while device descriptions
 * are missing and clears the shared IgnoreUnknownDevices flag once none are. Finally it enables
 * the auto-resolve button according to CanAutoResolve.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.DeviceScan;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanForm", "UpdateCopyButton")]
    public static class UpdateCopyButtonPatch
    {
        public static void Postfix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out DeviceScanForm form))
            {
                return;
            }
            var scanControl = Reflection.GetPrivateFieldValue(form, "scanControl1") as ScanControlEx;
            var btnCopy = Reflection.GetPrivateFieldValue(form, "_btCopyProject") as System.Windows.Forms.Button;

            if (scanControl != null)
            {
                btnCopy.Enabled = scanControl.ConfigStructChanged | scanControl.AliasAddressChanged;
                scanControl._ignoreUnknownDevices.Visible = scanControl.MissingDevDesc.Count > 0;
                if (scanControl.MissingDevDesc.Count == 0)
                {
                    // This keeps the option from staying on while its control is hidden.
                    Utilities.IgnoreUnknownDevices = false;
                }
                scanControl.AutoResolveBtn.Enabled = scanControl.CanAutoResolve();
            }
            else
            {
                btnCopy.Enabled = false;
            }
        }
    }
}
