/*
 * Reads column names and cell values from a TreeTableView without letting failures escape.
 * Exceptions are caught and turned into empty results or false. The two GetEnable helpers use the
 * by-name lookup to read boolean flag columns as bools.
 */
using PELTELOR.ElreVia.Controls.Controls;using System.Windows.Forms;
using System.Linq;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    public static class TreeTableHelper
    {
        /// <summary>
        /// An out-of-range index, or any other exception, leaves the result as string.Empty.
        /// </summary>
        internal static string GetColumnNameByIndex(this TreeTableView treeTableView, int colIndex)
        {
            var columnName = string.Empty;
            try
            {
                columnName = treeTableView.Columns[colIndex].Text;
            }
            catch { }

            return columnName;
        }

        /// <summary>
        /// This returns true even when the cell holds a non-string value, in which case cellValue
        /// is null. It returns false only when reading the cell throws.
        /// </summary>
        internal static bool GetCellValueByIndex(TreeTableViewNode tableNode, int colIndex, out string cellValue)
        {
            cellValue = string.Empty;
            try
            {
                cellValue = tableNode.CellValues[colIndex] as string;
            }
            catch { return false; }

            return true;
        }
        /// <summary>
        /// Column text is matched exactly, and the first matching column wins. A missing column
        /// returns false, and so does a node without a view, because the resulting exception is
        /// caught.
        /// </summary>
        internal static bool GetCellValueByColumnName(TreeTableViewNode tableNode, string colName, out string cellValue)
        {
            cellValue = string.Empty;
            try
            {
                if (!tableNode.View.Columns2.Any(n => n.Text == colName))
                    return false;

                var columnHeader = tableNode.View.Columns2.First(n => n.Text == colName);
                cellValue = tableNode.CellValues[columnHeader.Index] as string;
            }
            catch { return false; }

            return true;
        }

        /// <summary>
        /// bool.TryParse ignores case, so "true" and "TRUE" both count. A missing column, null or
        /// any other text gives false.
        /// </summary>
        internal static bool GetEnableAlias(TreeTableViewNode tableNode)
        {
            var enableAliasStr = string.Empty;
            if (GetCellValueByColumnName(tableNode, Resource.ENABLEALIASADDRESS, out enableAliasStr))
            {
                if (bool.TryParse(enableAliasStr, out bool enableAlias))
                    return enableAlias;
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Follows the same rules as GetEnableAlias, but reads the write-new-alias column.
        /// </summary>
        internal static bool GetEnableWriteNewAlias(TreeTableViewNode tableNode)
        {
            var enableAliasStr = string.Empty;
            if (GetCellValueByColumnName(tableNode, Resource.ENABLE_WRITE_ALIAS, out enableAliasStr))
            {
                if (bool.TryParse(enableAliasStr, out bool enableAlias))
                    return enableAlias;
                else
                    return false;
            }
            return false;
        }
    }
}
