/*
 * Harmony postfix on DeviceScanForm's configured-devices tree paint handler that resets the
 * enabled state of the copy-to-project button. It reads the form's private scan control and button
 * by reflection, and enables the button only when the control reports a structure change or an
 * alias-address change.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.DeviceScan;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanForm", "_treeConfiguredDevices_Paint")]
    public static class TreeConfiguredDevicesPaintPatch
    {
        public static void Postfix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out DeviceScanForm form))
            {
                return;
            }

            // The as-cast yields null if the field is not a ScanControlEx, and that case disables
            // the button below.
            var scanControl = Reflection.GetPrivateFieldValue(form, "scanControl1") as ScanControlEx;
            var btnCopy = Reflection.GetPrivateFieldValue(form, "_btCopyProject") as System.Windows.Forms.Button;

            if (scanControl != null)
            {
                btnCopy.Enabled = scanControl.ConfigStructChanged | scanControl.AliasAddressChanged;
            }
            else
            {
                btnCopy.Enabled = false;
            }
        }
    }
}
