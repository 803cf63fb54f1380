/*
 * Observes ScanControl.ChangeConfigDevice calls on enhanced target devices. The prefix returns
 * void, so the original always runs afterwards. For any change other than REMOVE, it flags the
 * configuration structure as changed and marks a ScannedDeviceEx being added with Result.Added.
 */
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Utilities;
using System;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "ChangeConfigDevice")]
    public static class ChangeConfigDevicePatch
    {
        private static void Prefix(object __instance, LList<ScannedDevice> devices, ScannedDevice deviceToChange,
            ScannedDevice newDevice, object action)
        {
            if (!__instance.IsScanEnhanceTargetDevice(out var scanControl))
            {
                return;
            }

            // The original's change value is mapped by name onto the private enum below. A name
            // that does not parse is ignored, just like REMOVE.
            if (!Enum.TryParse(action.ToString(), out ConfigChange configChange) ||
                configChange.Equals(ConfigChange.REMOVE))
            {
                return;
            }

            scanControl.ConfigStructChanged = true;

            if (newDevice is ScannedDeviceEx scannedDevice)
            {
                scannedDevice.UpdateResult(Result.Added);
            }
        }

        /// <summary>
        /// Matched by name, since calling ToString on an enum value yields its name. The names must
        /// stay identical to those of the original's change enum.
        /// </summary>
        private enum ConfigChange
        {
            REMOVE = 1,
            ADDAFTER = 2,
            ADDBEFORE = 3,
            ADDUNDER = 4,
            ADDATBEGIN = 5,
            ADDATEND = 6,
        }
    }
}
