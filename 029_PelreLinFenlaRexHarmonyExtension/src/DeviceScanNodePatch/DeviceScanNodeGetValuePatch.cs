/*
 * Supplies the cell text of a device-scan tree node through a Harmony prefix. Once the node has
 * item data, the prefix builds the value for each column itself and skips the original method.
 * Column 0 gives the device name, column 1 gives the device type or a name-and-version label, and
 * any other column gives an additional parameter's value or an empty string.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceScanNodePatch
{
    using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
    using PelreLin.FenlaRex.HarmonyHub.Itf;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceScan;

    /// <summary>
    /// When GetValue throws Exception, the ComparisonResult Column will disappear
    /// Fix Issue Elrevia_30526: ScanControl_Comparison Content_Comparison result column is disappear issue
    /// Stop the code execution for non-match device result list items
    /// </summary>
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanNode", "GetValue")]
    public static class DeviceScanNodeGetValuePatch
    {
        /// <summary>
        /// In a Harmony prefix, returning false skips the original GetValue and hands back
        /// __result, while returning true lets the original run.
        /// </summary>
        private static bool Prefix(object __instance, int nColumnIndex, ref object __result)
        {
            ITreeTableNode treeTableNode = __instance as ITreeTableNode;
            // The original GetValue runs only when the instance is not a tree node or has no item
            // data; every other path here returns false.
            if (treeTableNode == null || treeTableNode.GetItemData() == null)
            {
                return true;
            }

            // A null or empty device name becomes string.Empty, so column 0 never yields null.
            if (nColumnIndex == 0)
            {
                string name = treeTableNode.GetItemData().DeviceName;
                if (!string.IsNullOrEmpty(name))
                {
                    __result = name;
                    return false;
                }

                __result = string.Empty;
                return false;
            }

            // Columns 2 and up map to additional parameters by column index, and an empty string
            // stands in when there are no parameters or no parameter matches the index.
            if (nColumnIndex != 1)
            {
                if (treeTableNode.GetItemData().AdditionalParams != null)
                {
                    DeviceScanAdditionalParameters additionalParam =
                        treeTableNode.GetDeviceScanAdditionalParamByColIndex(nColumnIndex);
                    if (additionalParam != null)
                    {
                        __result = additionalParam.stValue;
                        return false;
                    }
                }

                __result = string.Empty;
                return false;
            }

            // With more than one device description, column 1 reads "name (version)"; for example,
            // name X and version 1.2 give "X (1.2)". Otherwise it shows the plain DeviceType.
            if (treeTableNode.GetItemData().DevDescCount > 1)
            {
                __result = treeTableNode.GetItemData().devsdesc.DeviceInfo.Name + " (" +
                           treeTableNode.GetItemData().devsdesc.DeviceIdentification.Version + ")";
                return false;
            }

            __result = treeTableNode.GetItemData().DeviceType;
            return false;
        }
    }
}
