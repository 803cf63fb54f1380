/*
 * After a scan-from-target disconnect, clears the scanned device list and sets the private _dev
 * field to null, but only when _dev holds an online device. Any exception is written to the log at
 * info level and swallowed, so the postfix cannot make the disconnect itself throw.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    using PelreLin.FenlaRex.CommonUtilities;
    using PELTELOR.ElreVia.DeviceScan;
    using PELTELOR.ElreVia.Core.Online;
    using PelreLin.FenlaRex.HarmonyHub.Itf;

    /// <summary>
    /// DisConnect Patch
    /// </summary>
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanDeviceFromTarget", "Disconnect")]
    public static class DisconnectPatch
    {
        /// <summary>
        /// Harmony postfix, run after the original Disconnect has finished.
        /// </summary>
        private static void Postfix(object __instance)
        {
            // Clean "ConfigPanel" Device List when log in offline mode
            try
            {
                ScanDeviceFromTarget scanDeviceFromTarget = __instance as ScanDeviceFromTarget;
                if (scanDeviceFromTarget == null)
                {
                    return;
                }

                // _dev is private, so it is read by reflection through its field name, and
                // renaming that field would make the read fail and land in the catch.
                object device =
                    Reflection.GetPrivateFieldValue(scanDeviceFromTarget, "_dev");
                if (device == null)
                {
                    return;
                }

                // A non-null _dev that is not an IOnlineDevice leaves both the list and the field
                // untouched.
                if (!(device is IOnlineDevice))
                {
                    return;
                }

                scanDeviceFromTarget?.Devices.Clear();
                // Nulling _dev as well as clearing the list means a repeated disconnect finds _dev
                // null and returns early.
                Reflection.SetPrivateFieldValue(scanDeviceFromTarget, "_dev", null);
            }
            catch (System.Exception ex)
            {
                // Only the message is logged; the stack trace is dropped.
                APEnvironment.LogWrapper.Info(nameof(DisconnectPatch), ex.Message);
            }
        }
    }
}
