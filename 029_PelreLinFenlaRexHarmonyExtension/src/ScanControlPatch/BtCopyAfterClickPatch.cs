/*
 * Replaces the scan control's copy-after button handler for enhanced target devices. The handler
 * copies the device selected in the scan tree into the configured-device tree. The Harmony prefix
 * picks the target: if a junction is selected in the configured tree, the copy goes under that
 * junction's connector. Otherwise it goes after the selected configured device, and if that is
 * refused, under the device or under its parent. If nothing is selected in the configured tree,
 * the copy goes at the end of the configuration. Enhanced instances always return false so the
 * original handler is skipped, and other instances return true to keep the original behaviour.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "_btCopyAfter_Click")]
    public static class BtCopyAfterClickPatch
    {
        /// <summary>
        /// Harmony prefix: returning true lets the original ScanControl handler run, and returning
        /// false suppresses it.
        /// </summary>
        private static bool Prefix(object __instance)
        {
            ScanControlEx scanControl;
            if (!__instance.IsScanEnhanceTargetDevice(out scanControl))
            {
                return true;
            }

            // This is set before any branch, so the structure is flagged as changed even when a
            // path later returns without inserting anything.
            scanControl.ConfigStructChanged = true;

            var configTree = scanControl.TreeConfiguredDevices;
            // With no configured node selected, CopyAfter appends the copy at the end of the
            // configuration.
            if (configTree.SelectedNodes is null || configTree.SelectedNodes.Count <= 0)
            {
                CopyAfter(scanControl);
                return false;
            }

            var configSelectedNode = configTree.SelectedNodes[0];
            var configNodeData = configTree.GetModelNode(configSelectedNode);
            var selectedNodeData = scanControl.GetSelectedNode();
            // The junction path is taken only when a scan-tree device with data is selected.
            // Otherwise control falls to CopyAfter, which returns without change if nothing is
            // selected in the scan tree.
            if (configNodeData.GetItemData() is ScannedJunctionEx && selectedNodeData != null &&
                selectedNodeData.GetItemData() != null)
            {
                var newDevice = new ScannedDeviceEx();
                // The inserted object is a fresh ScannedDeviceEx, not the instance held by the
                // scan tree.
                ScannedDeviceHelper.CopyToRecursive(selectedNodeData.GetItemData(), newDevice, true);

                CopyUnderConnector(scanControl, newDevice, configNodeData);
                return false;
            }

            CopyAfter(scanControl);
            return false;
        }

        /// <summary>
        /// Adds the copy as the last child of the selected junction and binds it to that junction's
        /// connector. The caller only passes nodes whose item data is a ScannedJunctionEx, which
        /// the as-cast below relies on.
        /// </summary>
        private static void CopyUnderConnector(ScanControlEx scanControl, ScannedDeviceEx newDevice,
            PELTELOR.ElreVia.Controls.Controls.ITreeTableNode configSelectedNode)
        {
            if (newDevice is null || configSelectedNode is null)
            {
                return;
            }
           
            newDevice.ExplicitConnectorID = (configSelectedNode.GetItemData() as ScannedJunctionEx).ConnectorID;
            // The index equals the current child count. For example, a junction with 3 sub-devices
            // gives index 3, the position after the last existing child.
            newDevice.iIndex = configSelectedNode.GetItemData().subDevices.Count;

            // The junction is passed as both the reference device and the parent device for
            // ADDUNDER.
            Utilities.CopyScannedDeviceToConfig(
                scanControl,
                newDevice,
                configSelectedNode.GetItemData(),
                configSelectedNode.GetItemData(),
                ScanControlEx.ConfigChange.ADDUNDER
            );
        }

        /// <summary>
        /// Inserts a copy of the scan-tree selection relative to the configured-tree selection. The
        /// copy goes after it as a sibling, in place of an empty slot, under it, or at the end when
        /// nothing is selected in the configured tree. Returns silently when nothing is selected in
        /// the scan tree.
        /// </summary>
        private static void CopyAfter(ScanControlEx scanControl)
        {
            var selectedNode = scanControl.GetSelectedNode();
            PELTELOR.ElreVia.Controls.Controls.ITreeTableNode configSelectedNode = null;
            if (selectedNode == null) return;

            if (scanControl.TreeConfiguredDevices.SelectedNodes != null &&
                scanControl.TreeConfiguredDevices.SelectedNodes.Count > 0)
            {
                var _CurrentNode = scanControl.TreeConfiguredDevices.SelectedNodes[0];
                configSelectedNode = scanControl.TreeConfiguredDevices.GetModelNode(_CurrentNode);
            }

            if (configSelectedNode != null)
            {
                var newDevice = new ScannedDeviceEx();
                ScannedDeviceHelper.CopyToRecursive(selectedNode.GetItemData(), newDevice, true);

                // An empty-slot replacement needs all three conditions: the target has a parent,
                // that parent accepts the device under the Parent role, and the target itself is
                // an empty slot.
                bool isEmptySlotReplace =
                    configSelectedNode.GetItemData().ParentScannedDevice != null &&
                    scanControl.CheckInsert(
                        selectedNode.GetItemData(),
                        configSelectedNode.GetItemData().ParentScannedDevice, ConnectorRole.Parent
                        ) &&
                    Utilities.IsEmptySlot(configSelectedNode.GetItemData(), false);

                // The copy is inserted after the target as a sibling when CheckInsert allows it
                // with the Child role, or when an empty slot is being replaced.
                if (
                    scanControl.CheckInsert(selectedNode.GetItemData(), configSelectedNode.GetItemData(),
                        ConnectorRole.Child) ||
                    isEmptySlotReplace
                )
                {
                    Utilities.CopyScannedDeviceToConfig(
                        scanControl,
                        newDevice,
                        configSelectedNode.GetItemData(),
                        configSelectedNode.GetItemData().ParentScannedDevice,
                        ScanControlEx.ConfigChange.ADDAFTER
                        );

                    // The copy is inserted after the empty slot first and the slot is removed
                    // afterwards, so the new device takes the slot's position. ResetEquality and
                    // RefreshDeviceList then bring the lists up to date.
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
                    // When a sibling insert is refused, the copy is tried under the target or
                    // under the target's parent instead.
                    CheckAndCopyUnder(scanControl, newDevice, selectedNode, configSelectedNode);
                }
            }
            else
            {
                var newDevice = new ScannedDeviceEx();
                ScannedDeviceHelper.CopyToRecursive(selectedNode.GetItemData(), newDevice, true);
                // Null reference and parent devices with ADDATEND append the copy at the end of
                // the configuration.
                Utilities.CopyScannedDeviceToConfig(scanControl, newDevice, null, null,
                    ScanControlEx.ConfigChange.ADDATEND);
            }
        }


        /// <summary>
        /// Fallback for when the copy cannot be a sibling of the target. Attempts run in this
        /// order: after the target's last child, then as the target's last child, then as child
        /// index 0 of the target's parent node. If none of them accepts the device, nothing is
        /// inserted. Null arguments return without change.
        /// </summary>
        private static void CheckAndCopyUnder(ScanControlEx scanControl, ScannedDeviceEx scannedDevice,
            PELTELOR.ElreVia.Controls.Controls.ITreeTableNode selectedNode,
            PELTELOR.ElreVia.Controls.Controls.ITreeTableNode configSelectedNode)
        {
            if (scanControl is null || scannedDevice is null || configSelectedNode is null)
            {
                return;
            }

            var subDevCount = configSelectedNode.GetItemData().subDevices.Count;
            if (subDevCount > 0)
            {
                // The last existing child is the anchor. For example, with 4 children it is index
                // 3, and the copy goes right after it.
                var subDev = configSelectedNode.GetItemData().subDevices[subDevCount - 1] as ScannedDeviceEx;
                if (scanControl.CheckInsert(selectedNode.GetItemData(), subDev, ConnectorRole.Child))
                {
                    Utilities.CopyScannedDeviceToConfig(scanControl, scannedDevice, subDev, subDev.ParentScannedDevice,
                        ScanControlEx.ConfigChange.ADDAFTER);
                }
                else if (scanControl.CheckInsert(selectedNode.GetItemData(), configSelectedNode.GetItemData(),
                             ConnectorRole.Parent))
                {
                    // The index is the child count, so the copy lands after the existing children.
                    scannedDevice.iIndex = configSelectedNode.GetItemData().subDevices.Count;
                    Utilities.CopyScannedDeviceToConfig(scanControl, scannedDevice,
                        configSelectedNode.GetItemData(), configSelectedNode.GetItemData(),
                        ScanControlEx.ConfigChange.ADDUNDER);
                }
            }
            else
            {
                if (scanControl.CheckInsert(selectedNode.GetItemData(), configSelectedNode.GetItemData(),
                        ConnectorRole.Parent))
                {
                    // With no children the count is 0, so the copy becomes the first child.
                    scannedDevice.iIndex = configSelectedNode.GetItemData().subDevices.Count;
                    Utilities.CopyScannedDeviceToConfig(scanControl, scannedDevice,
                        configSelectedNode.GetItemData(), configSelectedNode.GetItemData(),
                        ScanControlEx.ConfigChange.ADDUNDER);
                }
                else
                {
                    var configParentNode = configSelectedNode.Parent;
                    // Index 0 is set before the parent is checked. If there is no parent, or the
                    // parent refuses the device, nothing is inserted.
                    scannedDevice.iIndex = 0;
                    if (configParentNode != null &&
                        scanControl.CheckInsert(selectedNode.GetItemData(), configParentNode.GetItemData(),
                            ConnectorRole.Parent))
                    {
                        Utilities.CopyScannedDeviceToConfig(
                            scanControl,
                            scannedDevice,
                            configParentNode.GetItemData(),
                            configParentNode.GetItemData(),
                            ScanControlEx.ConfigChange.ADDUNDER
                        );
                    }
                }
            }
        }
    }
}
