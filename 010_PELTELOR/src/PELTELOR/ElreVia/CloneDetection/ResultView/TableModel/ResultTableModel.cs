/*
 * Defines the four read-only text columns of the results table, drawn by
 * HashcodeHighlightningTreeTableViewRenderer. Each added ResultNode becomes a root row.
 */
using PELTELOR.ElreVia.CloneDetection.ResultView.Nodes;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CloneDetection.ResultView.TableModel
{
    public sealed class ResultTableModel : AbstractTreeTableModel
    {
        internal ResultTableModel()
        {
            // Column order must match the four width percentages in
            // ResultView.SetDefaultColumnWidths, which are applied by index.
            this.UnderlyingModel.AddColumn(Resources.ColumnDescription_Title, HorizontalAlignment.Left, HashcodeHighlightningTreeTableViewRenderer.Instance, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.ColumnSubnodesPerClone_Title,   HorizontalAlignment.Left, HashcodeHighlightningTreeTableViewRenderer.Instance, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.ColumnObject_Title,   HorizontalAlignment.Left, HashcodeHighlightningTreeTableViewRenderer.Instance, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.ColumnPosition_Title, HorizontalAlignment.Left, HashcodeHighlightningTreeTableViewRenderer.Instance, TextBoxTreeTableViewEditor.TextBox, false);
        }

        internal void AddNode(ResultNode varNode)
        {
            // Every node added here is a top-level row.
            this.UnderlyingModel.AddRootNode(varNode);
        }
    }
}
