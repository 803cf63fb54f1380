// Written for this build: part of 116's own code that was not shipped: the table of its editors.
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>A tree table that keeps the widths of its columns (the renderers ask for them) and an edit position.</summary>
    public class ColumnWidthPreservingTreeTable : TreeTableView, IColumnWidthPreservingTreeTable
    {
        /// <summary>The width of the model's column; 0 without one.</summary>
        public int GetColumnWidth(int nColumnIndex)
        {
            return Model != null && nColumnIndex >= 0 && nColumnIndex < Model.ColumnCount ? Model.GetColumn(nColumnIndex).Width : 0;
        }

        /// <summary>Whether the table shows this model.</summary>
        public bool HasModel(ITreeTableModel model)
        {
            return model != null && Model == model;
        }

        /// <summary>The row (null: none), column and characters an edit that starts next selects; -1 clears them.</summary>
        public void SetEditPositionOffset(TreeTableViewNode node, int nOffset, int nLength, bool bClear)
        {
            EditPositionNode = bClear ? null : node;
            EditPositionOffset = bClear ? -1 : nOffset;
            EditPositionLength = bClear ? -1 : nLength;
        }

        public TreeTableViewNode EditPositionNode { get; private set; }

        public int EditPositionOffset { get; private set; } = -1;

        public int EditPositionLength { get; private set; } = -1;
    }
}
