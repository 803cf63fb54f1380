/*
 * Replaces the form's Scan for forms matched by Utilities.IsScanEnhanceTargetDevice. Controls are
 * disabled, Utilities.DeviceScanBlockingHandler runs, devices are read through the
 * ScanDeviceFromTarget singleton using the form's scan factory, and the scan control's list is
 * rebuilt. A finally block re-enables the controls whether or not the scan throws. The prefix
 * returns false, so the original Scan never runs for matched forms.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /* Harmony scan (1)New Install (2)Update with Ether CAT (3)Project Update V1.10*/
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanForm", "Scan")]
    static class ScanPatch
    {
        /// <summary>
        /// Reads the form's private buttons and scan control through reflection on every access,
        /// without caching, so each read sees the field's current value.
        /// </summary>
        class DeviceScanFormWrapper
        {
            internal DeviceScanFormWrapper(DeviceScanForm deviceScanForm)
            {
                DeviceScanForm = deviceScanForm;
            }

            private DeviceScanForm DeviceScanForm { get; }
            internal Button BtScan
            {
                get => Reflection.GetPrivateFieldValue(DeviceScanForm, "_btScan") as Button;
            }

            internal ScanControlEx ScanControl
            {
                get => Reflection.GetPrivateFieldValue(DeviceScanForm, "scanControl1") as ScanControlEx;
            }

            internal Button BtCopyProject
            {
                get => Reflection.GetPrivateFieldValue(DeviceScanForm, "_btCopyProject") as Button;
            }

            internal Button BtClose
            {
                get => Reflection.GetPrivateFieldValue(DeviceScanForm, "_btClose") as Button;
            }

            internal Button BtInstall
            {
                get => Reflection.GetPrivateFieldValue(DeviceScanForm, "_btInstall") as Button;
            }

            internal void UpdateCopyButton()
            {
                Reflection.InvokePrivateMethod(DeviceScanForm, "UpdateCopyButton");
            }
        }

        static bool Prefix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out DeviceScanForm inst))
            {
                return true;
            }

            DeviceScanFormWrapper wrapper = new DeviceScanFormWrapper(inst);
            // Stays false if an exception occurs before the install button's state is read, so the
            // finally block then leaves install disabled.
            bool btInstallEnabled = false;
            try
            {
                wrapper.BtScan.Enabled = false;
                Utilities.DeviceScanBlockingHandler();
                wrapper.ScanControl.Enabled = false;
                UpdateButtonsPatch.UpdateButtonStatus(
                    wrapper.ScanControl,
                    UpdateButtonsPatch.ButtonStatusUpdate.False,
                    UpdateButtonsPatch.ButtonStatusUpdate.False,
                    UpdateButtonsPatch.ButtonStatusUpdate.False);

                wrapper.ScanControl.AutoResolveBtn.Enabled = false;
                wrapper.BtCopyProject.Enabled = false;
                wrapper.BtClose.Enabled = false;

                inst.Cursor = Cursors.WaitCursor;
                // The singleton's factory is set to this form's factory before ScanDevices uses
                // it.
                ScanDeviceFromTarget.Instance.Factory = inst.ScanFactory;
                btInstallEnabled = wrapper.BtInstall.Enabled;
                wrapper.BtInstall.Enabled = false;
                wrapper.ScanControl.ScannedDevices = ScanDeviceFromTarget.Instance.ScanDevices(inst.RootDevice, inst.Type);
                // After the scan, the steps run in this order: mark multiple devices, reset
                // equality state, redraw the list, then run the form's UpdateCopyButton.
                wrapper.ScanControl.CheckForMultipleDevices();
                wrapper.ScanControl.ResetEquality();
                wrapper.ScanControl.RefreshDeviceList();
                wrapper.UpdateCopyButton();
            }
            finally
            {
                wrapper.BtScan.Enabled = true;
                wrapper.ScanControl.Enabled = true;
                // Auto resolve is enabled only if the control reports it can resolve, and install
                // returns to the state recorded before the scan. Copy-project is not re-enabled
                // here.
                wrapper.ScanControl.AutoResolveBtn.Enabled = wrapper.ScanControl.CanAutoResolve();
                wrapper.BtClose.Enabled = true;
                wrapper.BtInstall.Enabled = btInstallEnabled;
                inst.Cursor = Cursors.Default;
            }
            return false;
        }
    }
}
