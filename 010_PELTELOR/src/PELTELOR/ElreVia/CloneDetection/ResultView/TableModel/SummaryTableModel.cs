/*
 * Defines the two untitled columns of the summary table, for a criterion and its value, matching
 * the column indexes in SummaryNode.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.CloneDetection.ResultView.Nodes;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CloneDetection.ResultView.TableModel
{
    public class SummaryTableModel : AbstractTreeTableModel
    {
        #region constructor

        internal SummaryTableModel()
        {
            // Titles are empty because ResultView hides this table's header.
            this.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion

        #region methods

        internal void AddNode(ITreeTableNode node)
        {
            // Added nodes become top-level rows; deeper rows come from SummaryNode.AddChild.
            this.UnderlyingModel.AddRootNode(node);
        }

        #endregion
    }
}
