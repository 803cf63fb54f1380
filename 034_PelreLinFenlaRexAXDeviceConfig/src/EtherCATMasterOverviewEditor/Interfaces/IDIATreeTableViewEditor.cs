/*
 * Handles checkbox headers in a TreeTableView: reacting to a header click and reporting a column's
 * checkbox state, from draw arguments or an index.
 */
using System.Windows.Forms.VisualStyles;
using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces
{
    public interface IDIATreeTableViewEditor
    {
        void OnCbxColumnClick(TreeTableView treeTableView, int colIndex);
        CheckBoxState GetCbxCheckState(TreeTableView treeTableView, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e);
        CheckBoxState GetCbxCheckState(TreeTableView treeTableView, int columnIndex);
    }
}
