/*
 * Wraps ScanControl.RefreshDeviceList for enhanced target devices. The prefix detaches the
 * column-width change handlers before the original rebuilds the lists. The postfix restores the
 * configured-tree selection to the device remembered before a move or copy. It then reattaches the
 * handlers and resizes the columns in a finally block, so reattachment happens even if reselection
 * throws. Prefix and postfix must stay paired so each unsubscribe is followed by a subscribe.
 */
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "RefreshDeviceList")]
    public static class RefreshDeviceListPatch
    {
        public static void Prefix(object __instance)
        {
            ScanControlEx scanControl;
            if (!__instance.IsScanEnhanceTargetDevice(out scanControl))
            {
                return;
            }

            // The handlers are detached before the original rebuild, and Postfix reattaches them.
            // Any width change raised during the rebuild therefore reaches no handler.
            scanControl.UnSubscribeColumnWidthChangedEvents();
        }
        
        public static void Postfix(object __instance)
        {
            ScanControlEx scanControl;
            if (!__instance.IsScanEnhanceTargetDevice(out scanControl))
            {
                return;
            }
            
            try
            {
                // Reselection runs only when a before-move device is recorded and at least one of
                // the two remembered devices has a name.
                if (scanControl.DeviceSelectedBeforeMove != null)
                {
                    if (scanControl.DeviceSelectedBeforeMove.DeviceName != null ||
                        scanControl.DeviceSelectedBeforeCopy.DeviceName != null)
                    {
                        ResetConfiguredTreeSelectedNodes(__instance, scanControl);
                    }
                }
            }
            finally
            {
                // The handlers are reattached before resizing, so they are attached during the
                // resize.
                scanControl.SubscribeColumnWidthChangedEvents();
                scanControl.ReSizeTreeTablesColumnWidth();
            }
        }

        /// <summary>
        /// Searches the configured tree for a remembered device, then clears the control's
        /// selected-device state.
        /// </summary>
        private static void ResetConfiguredTreeSelectedNodes(object __instance,
            ScanControlEx scanControl)
        {
            ResetConfiguredTreeSelectedNodesEx(__instance, scanControl, scanControl.TreeConfiguredDevices.Nodes);
            scanControl.ClearSelectedConfigDevice();
            scanControl.ClearSelectedScannedDevice();
        }

        /// <summary>
        /// Searches depth-first, so children are checked before their parent node. A match on the
        /// before-move device only selects the node; a match on the before-copy device also expands
        /// it. The return ends only the current level's loop, so outer levels keep scanning their
        /// later siblings after a deeper match.
        /// </summary>
        private static void ResetConfiguredTreeSelectedNodesEx(object __instance, ScanControlEx scanControl,
            TreeTableViewNodeCollection nodes)
        {
            var currentDevice = scanControl.DeviceSelectedBeforeMove;
            var copiedDevice = scanControl.DeviceSelectedBeforeCopy;
            foreach (TreeTableViewNode node in nodes)
            {
                if (node == null)
                {
                    continue;
                }

                ResetConfiguredTreeSelectedNodesEx(__instance, scanControl, node.Nodes);
                var iTreeTableNode = scanControl.TreeConfiguredDevices.GetModelNode(node);
                var curScannedDevice = iTreeTableNode.GetItemData();
                if (iTreeTableNode != null && curScannedDevice != null)
                {
                    // The before-move device is checked first, so a node matching both devices is
                    // selected without being expanded.
                    if (currentDevice.IsSameDevice(curScannedDevice))
                    {
                        scanControl.SelectNodes(iTreeTableNode, node,
                            scanControl.TreeConfiguredDevices);
                        return;
                    }

                    if (copiedDevice.IsSameDevice(curScannedDevice))
                    {
                        scanControl.SelectNodes(iTreeTableNode, node,
                            scanControl.TreeConfiguredDevices);
                        Utilities.ExpandNodes(iTreeTableNode, node, scanControl.TreeConfiguredDevices);
                        return;
                    }
                }
            }
        }
    }
}
