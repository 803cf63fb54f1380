/*
 * Harmony prefixes for scan tree nodes that decide cell editability and apply edited values. A
 * false return skips the patched method, with __result supplying its return value. Both patches
 * treat column 0 and multi-description column 1 specially and otherwise look up the additional
 * parameter for the column. SetValue relies on HaveTargetAdditionalParam to decide whether the
 * edit is handled here or passed to the original.
 */
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceBuilder;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceScanNodePatch
{
    /// <summary>
    /// Defines which column of a base row can be set to editable.
    /// </summary>
    /// <remarks>
    /// Reference: PELTELOR.ElreVia.DeviceScan.DeviceScanNode
    /// </remarks>
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanNode", "IsEditable")]
    public static class DeviceScanNodeIsEditablePatch
    {
        private static bool Prefix(object __instance, int nColumnIndex, ref bool __result)
        {
            var tableNode = __instance as ITreeTableNode;
            if (tableNode == null || tableNode.GetItemData() == null)
            {
                // With no node or item data, the original method runs and may overwrite this
                // provisional true.
                __result = true;
                return true;
            };

            if (nColumnIndex == 0)
            {
                // For example, with no device error, not equal and a non-empty guidConfig, the
                // cell is read-only.
                __result = !tableNode.GetItemData().bDeviceError && 
                            (tableNode.GetItemData().bDeviceIsEqual || tableNode.GetItemData().guidConfig == Guid.Empty);
                return false;
            }
            else if (nColumnIndex == 1)
            {
                // The description cell is only editable when there is more than one description to
                // choose from.
                __result = tableNode.GetItemData().DevDescCount > 1;
                return false;
            }
            else if (tableNode.GetItemData().AdditionalParams != null)
            {
                var targetParam = tableNode.GetDeviceScanAdditionalParamByColIndex(nColumnIndex);
                if (targetParam == null)
                {
                    // With no parameter for this column, the original method decides.
                    return true;
                }
                __result = targetParam.bEditable;
                return false;
            }
            // Reached when the item has no additional parameters: every other column is read-only.
            __result = false;
            return false;
        }
    }

    /// <summary>
    /// Refresh cell value after edit
    /// </summary>
    /// <remarks>
    /// Reference: PELTELOR.ElreVia.DeviceScan.DeviceScanNode 
    /// </remarks>
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanNode", "SetValue")]
    public static class DeviceScanNodeSetValuePatch
    {
        private static bool Prefix(object __instance, int nColumnIndex, object value)
        {
            if (!HaveTargetAdditionalParam(__instance, nColumnIndex, out var tableNode, out var deviceScanAdditionalParameters))
            {
                return true;
            }

            // The parameter's own column index is used for the comparison below and for the change
            // event, not the incoming nColumnIndex.
            var colIndex = deviceScanAdditionalParameters.nColumnIndex;
            // Only a real change in text marks the entry edited. An absent info entry is created
            // and then stored, so the flag is recorded.
            if (deviceScanAdditionalParameters.stValue != value.ToString())
            {
                DeviceScanAdditionalInfo info;
                if (!tableNode.GetItemData().AdditionalInfo.ContainsKey(deviceScanAdditionalParameters))
                {
                    info = new DeviceScanAdditionalInfo();
                }
                else
                {
                    info = tableNode.GetItemData().AdditionalInfo[deviceScanAdditionalParameters];
                }
                info.bEdited = true;

                tableNode.GetItemData().AdditionalInfo[deviceScanAdditionalParameters] = info;
            }
            deviceScanAdditionalParameters.stValue = value.ToString();

            var paramEx = deviceScanAdditionalParameters as DeviceScanAdditionalParametersEx;
            // Only column index 104 on an extended parameter also stores the value cast to Result,
            // so value must be castable to Result there.
            if (paramEx != null && colIndex == 104)
            {
                paramEx.Result = (Result)value;
            }

            // Notifies the model so the edited cell is redrawn.
            tableNode.GetModel().RaiseChanged(new TreeTableModelEventArgs(tableNode, colIndex, tableNode));

            return false;
        }

        /// <summary>
        /// Returns true only when a node with item data has an additional parameter for the column.
        /// Column 0, column 1 with several descriptions, and missing parameters all leave the
        /// original SetValue in charge. Column 1 with one description falls through to the
        /// parameter lookup.
        /// </summary>
        private static bool HaveTargetAdditionalParam(object __instance, int nColumnIndex, out ITreeTableNode tableNode,
            out DeviceScanAdditionalParameters deviceScanAdditionalParameters)
        {
            tableNode = default;
            deviceScanAdditionalParameters = default;

            var node = __instance as ITreeTableNode;
            if (node == null || node.GetItemData() == null)
            {
                return false;
            }

            tableNode = node;
            if (nColumnIndex == 0)
            {
                return false;
            }
            else if (nColumnIndex == 1 && tableNode.GetItemData().DevDescCount > 1)
            {
                return false;
            }

            if (tableNode.GetItemData().AdditionalParams == null)
            {
                return false;
            }

            deviceScanAdditionalParameters = tableNode.GetDeviceScanAdditionalParamByColIndex(nColumnIndex);
            if (deviceScanAdditionalParameters == null)
            {
                return false;
            }

            return true;
        }
    }
}
