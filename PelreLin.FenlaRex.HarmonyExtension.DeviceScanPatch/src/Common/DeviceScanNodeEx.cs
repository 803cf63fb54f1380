// Missing code of part 029 (written for this build, compiled into 029): reads the host's rows of the scan dialog (DeviceScanNode) as
// the extended dialog needs them: the device of a row, its children, its model, and its further values by column.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public static class DeviceScanNodeEx
    {
        /// <summary>The extended device the row shows; null for another row (or a device of the host's own kind).</summary>
        public static ScannedDeviceEx GetItemData(this ITreeTableNode node)
        {
            return (node as DeviceScanNode)?.ItemData as ScannedDeviceEx;
        }

        /// <summary>The rows below the row.</summary>
        public static IEnumerable<ITreeTableNode> GetChildren(this ITreeTableNode node)
        {
            for (int i = 0; node != null && i < node.ChildCount; i++)
                yield return node.GetChild(i);
        }

        /// <summary>The model the row belongs to; null for another row.</summary>
        public static ITreeTableModel GetModel(this ITreeTableNode node)
        {
            return (node as DeviceScanNode)?.GetModel();
        }

        /// <summary>The row's (extended) further value in the column of that name; null when it has none.</summary>
        public static DeviceScanAdditionalParametersEx GetDeviceScanAdditionalParamByColName(this ITreeTableNode node, string stColumnName)
        {
            return GetItemData(node)?.AdditionalParams?.OfType<DeviceScanAdditionalParametersEx>()
                .FirstOrDefault(p => string.Equals(p.stColumnName, stColumnName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The row's further value shown in the column (by the column's name); null when it has none.</summary>
        public static DeviceScanAdditionalParameters GetDeviceScanAdditionalParamByColIndex(this ITreeTableNode node, int nColumnIndex)
        {
            ITreeTableModel model = GetModel(node);
            if (model == null || nColumnIndex < 0 || nColumnIndex >= model.ColumnCount)
                return null;
            return GetDeviceScanAdditionalParamByColName(node, model.GetColumn(nColumnIndex).Text);
        }

        /// <summary>The row's extended further value of that index (one of <see cref="TreeTablePatch.DefaultTreeTableModelEx"/>'s); null when it has none.</summary>
        public static DeviceScanAdditionalParametersEx GetDeviceScanAdditionalParamByParamIndex(this ITreeTableNode node, int nParamIndex)
        {
            return GetItemData(node)?.AdditionalParams?.Find(p => p.nColumnIndex == nParamIndex) as DeviceScanAdditionalParametersEx;
        }
    }
}
