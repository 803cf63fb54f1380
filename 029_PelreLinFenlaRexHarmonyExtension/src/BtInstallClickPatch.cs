/*
 * Replaces the install-button click of a device scan form that Utilities.IsScanEnhanceTargetDevice
 * matches. It runs a fixed command through the command manager while keeping the project's
 * selected nodes, then refreshes the scan control through reflection. Unmatched forms fall back to
 * the original handler by returning true, as do projects with no primary project or no selection.
 * Otherwise the original handler is skipped.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceScan.ScanAdapters;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanForm", "_btInstall_Click")]
    public static class BtInstallClickPatch
    {
        public static bool Prefix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out DeviceScanForm deviceScanForm))
            {
                return true;
            }

            // Command identifier looked up below. When the command manager lacks ICommandManager2
            // or the command isn't registered, the click returns false and nothing happens at all.
            Guid guid = new Guid("9790AD8B-5ECD-4840-8CCE-BE68AAF1D5E9");
            if (!(APEnvironment.Engine.CommandManager is ICommandManager2 cmdManager))
            {
                return false;
            }

            if (cmdManager.GetCommand(guid) == null)
            {
                return false;
            }

            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return true;
            }

            ISVNode[] array = project.SelectedSVNodes;
            if (array == null || array.Length == 0)
            {
                return true;
            }
            cmdManager.ExecuteStandardCommand(guid, false);
            // Writes back the selection that was read before the command ran.
            project.SelectedSVNodes = array;

            var scanControl = Reflection.GetPrivateFieldValue(deviceScanForm, "scanControl1");
            LList<ScannedDevice> scannedDevices = (LList<ScannedDevice>)Reflection.GetProperty(scanControl, "ScannedDevices");
            // Assigning the list it just read runs the ScannedDevices setter again with the same
            // devices before the refresh steps below.
            Reflection.SetProperty(scanControl, "ScannedDevices", scannedDevices);
            Reflection.InvokeMethod(scanControl, "GetActualDeviceConfig");
            Reflection.InvokeMethod(scanControl, "CheckForMultipleDevices");
            Reflection.InvokeMethod(scanControl, "RefreshDeviceList");
            Reflection.InvokePrivateMethod(deviceScanForm, "UpdateCopyButton");

            return false;
        }
    }
}
