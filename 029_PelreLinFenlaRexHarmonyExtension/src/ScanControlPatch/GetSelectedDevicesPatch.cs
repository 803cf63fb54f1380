/*
 * Replaces GetSelectedDevices for enhanced target devices. It builds a new list from the
 * parameters-tree selection, skipping nodes without data and junctions, and returns copies rather
 * than the tree's own device objects. Returning false makes this list the result without running
 * the original.
 */
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "GetSelectedDevices")]
    public static class GetSelectedDevicesPatch
    {
        private static bool Prefix(object __instance, ref LList<ScannedDevice> __result)
        {
            if (!__instance.IsScanEnhanceTargetDevice(out var scanControl))
            {
                return true;
            }

            var lliSelectedDevices = new LList<ScannedDevice>();
            var paramTree = scanControl.ParametersTree;
            // An empty selection yields an empty list, not null.
            foreach (TreeTableViewNode node in paramTree.SelectedNodes)
            {
                var iTreeTableNode = paramTree.GetModelNode(node);
                if (iTreeTableNode != null && iTreeTableNode.GetItemData() != null &&
                    !(iTreeTableNode.GetItemData() is ScannedJunctionEx))
                {
                    var device = new ScannedDeviceEx();
                    // Each entry is a new ScannedDeviceEx. This call passes false where the copy
                    // buttons pass true.
                    ScannedDeviceHelper.CopyToRecursive(iTreeTableNode.GetItemData(), device, false);
                    lliSelectedDevices.Add((PELTELOR.ElreVia.DeviceScan.ScannedDevice) device);
                }
            }

            __result = lliSelectedDevices;
            return false;
        }
    }
}
