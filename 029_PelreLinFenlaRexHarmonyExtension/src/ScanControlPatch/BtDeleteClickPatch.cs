/*
 * Intercepts the delete button for enhanced target devices. When the configured-tree selection is
 * a device sitting in a slot, the prefix inserts an empty-slot placeholder after it and removes
 * the device, so the slot stays in the tree. Every other case returns true and lets the original
 * delete run, including an empty selection and a device not in a slot.
 */
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Linq;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "_btDelete_Click")]
    public static class BtDeleteClickPatch
    {
        private static bool Prefix(object __instance)
        {
            ScanControlEx scanControl;
            if (!__instance.IsScanEnhanceTargetDevice(out scanControl))
            {
                return true;
            }

            // The flag is set even when the original delete ends up handling the click.
            scanControl.ConfigStructChanged = true;

            var configTree = scanControl.TreeConfiguredDevices;
            if (configTree.SelectedNodes is null || configTree.SelectedNodes.Count <= 0)
            {
                return true;
            }

            var configSelectedNode = configTree.SelectedNodes[0];
            var configNodeData = configTree.GetModelNode(configSelectedNode);

            // Only devices that sit in a slot get the placeholder treatment.
            if (configNodeData != null && configNodeData.GetItemData() != null &&
                configNodeData.GetItemData().IsInSlot())
            {
                AddEmptySlot(scanControl, configNodeData.GetItemData());
                return false;
            }

            return true;
        }

        private static void AddEmptySlot(ScanControlEx scanControl, ScannedDeviceEx scannedDeviceEx)
        {
            // The placeholder has a resource name, an empty ID and device type 0. Type 0 also
            // makes CreateUniqueDeviceNamePatch skip renaming it.
            var newDevice = new ScannedDeviceEx()
            {
                DeviceName = Resource.EMPTY_SLOT_NAME,
                DeviceID = string.Empty,
                iDeviceType = 0
            };

            // The DeviceType text repeats the display name, and the wrapper flag marks the object
            // as a placeholder rather than a real device.
            newDevice.DeviceType = newDevice.DeviceName;
            newDevice.IsEmptySlotWrapper = true;
            newDevice.ParentScannedDevice = scannedDeviceEx.ParentScannedDevice;
            // The placeholder is inserted first and the device removed second, so the placeholder
            // keeps the deleted device's position among its siblings.
            Utilities.CopyScannedDeviceToConfig(
                scanControl,
                newDevice,
                scannedDeviceEx,
                scannedDeviceEx.ParentScannedDevice,
                ScanControlEx.ConfigChange.ADDAFTER);

            scanControl.ChangeConfigDevice(scanControl.ConfigDevices, scannedDeviceEx, scannedDeviceEx,
                ScanControlEx.ConfigChange.REMOVE);
            scanControl.ResetEquality();
            scanControl.RefreshDeviceList();
        }
    }
}
