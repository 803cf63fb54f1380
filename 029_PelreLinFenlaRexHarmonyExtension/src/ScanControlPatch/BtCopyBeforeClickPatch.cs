/*
 * Replaces the copy-before handler for enhanced target devices. The scan-tree selection is copied
 * into a new ScannedDeviceEx and inserted before the configured-tree selection, or at the start of
 * the configuration when nothing is selected there. If the target is an empty slot whose parent
 * accepts the device, the slot is removed after the insert so the copy takes its place. No
 * CheckInsert call precedes the ordinary before-insert; only the empty-slot test uses one.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "_btCopyBefore_Click")]
    public static class BtCopyBeforeClickPatch
    {
        /// <summary>
        /// Returning false skips the original handler, and instances that are not targets fall
        /// through to it with true.
        /// </summary>
        private static bool Prefix(object __instance)
        {
            if (!__instance.IsScanEnhanceTargetDevice(out var scanControl))
            {
                return true;
            }
            
            // The flag is set before CopyBefore runs, so it is set even when nothing is selected
            // in the scan tree.
            scanControl.ConfigStructChanged = true;
            CopyBefore(scanControl);
            return false;
        }
        private static void CopyBefore(ScanControlEx scanControl)
        {
            var selectedNode = scanControl.GetSelectedNode();
            PELTELOR.ElreVia.Controls.Controls.ITreeTableNode configSelectedNode = null;
            // There is nothing to copy without a scan-tree selection.
            if (selectedNode == null) return;
            if (scanControl.TreeConfiguredDevices.SelectedNodes != null &&
                scanControl.TreeConfiguredDevices.SelectedNodes.Count > 0)
            {
                var _CurrentNode = scanControl.TreeConfiguredDevices.SelectedNodes[0];
                configSelectedNode = scanControl.TreeConfiguredDevices.GetModelNode(_CurrentNode);
            }

            var newDevice = new ScannedDeviceEx();
            ScannedDeviceHelper.CopyToRecursive(selectedNode.GetItemData(), newDevice, true);
            if (configSelectedNode != null)
            {
                // This is the same three-part empty-slot test used by copy-after: the target has a
                // parent, the parent accepts the device under the Parent role, and the target is
                // an empty slot.
                bool isEmptySlotReplace =
                    configSelectedNode.GetItemData().ParentScannedDevice != null &&
                    scanControl.CheckInsert(
                        selectedNode.GetItemData(),
                        configSelectedNode.GetItemData().ParentScannedDevice, ConnectorRole.Parent
                        ) &&
                    Utilities.IsEmptySlot(configSelectedNode.GetItemData(), false);

                Utilities.CopyScannedDeviceToConfig(
                    scanControl,
                    newDevice,
                    configSelectedNode.GetItemData(),
                    configSelectedNode.GetItemData().ParentScannedDevice,
                    ScanControlEx.ConfigChange.ADDBEFORE
                    );

                // The slot is removed only after the copy has been inserted before it. Equality is
                // then reset and the lists are refreshed.
                if (isEmptySlotReplace)
                {
                    scanControl.ChangeConfigDevice(
                        scanControl.ConfigDevices,
                        configSelectedNode.GetItemData(),
                        null,
                        ScanControlEx.ConfigChange.REMOVE);
                    scanControl.ResetEquality();
                    scanControl.RefreshDeviceList();
                }
            }
            else
            {
                // ADDATBEGIN with null reference and parent devices puts the copy at the start of
                // the configuration.
                Utilities.CopyScannedDeviceToConfig(scanControl, newDevice, null, null,
                    ScanControlEx.ConfigChange.ADDATBEGIN);
            }
        }
    }
}
