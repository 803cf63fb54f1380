/*
 * Harmony prefix that, as long as the tree shows the compare-result column, stops selected-node
 * handling when the first selected node holds a junction. Returning false skips the patched
 * method, and returning true lets it run.
 */
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceScanModelPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanDialogModel", "UpdateSelectedConfiguredNodes")]
    public static class UpdateSelectedConfiguredNodesPatch
    {
        private static bool Prefix(object __instance, TreeTableView configuredDevices)
        {
            // The column header is compared ordinally against the resource text, so trees without
            // the compare column keep the original behaviour.
            if (configuredDevices == null || !configuredDevices.Columns2.Any(n => 
                    string.Equals(n.Text, Resource.COMPARE_RESULT_COL_HEADER, System.StringComparison.Ordinal)))
            {
                return true;
            }

            if (configuredDevices.SelectedNodes != null && configuredDevices.SelectedNodes.Count > 0)
            {
                // Only the first selected node is inspected.
                var node = configuredDevices.SelectedNodes[0];

                var tableNode = configuredDevices.GetModelNode(node);
                if (tableNode.GetItemData() is ScannedJunctionEx)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
