// Written for this build: the model of the EtherCAT master's overview page: the slaves below the master in their bus order
// (name, address, auto-increment address; online also state and CRC counters).
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
    public class EthercatMasterOverviewModel : AbstractTreeTableModel
    {
        public EthercatMasterOverviewModel(TreeTableView view, bool bIsOnline)
        {
            View = view;
            IsOnline = bIsOnline;
            UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("Address", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("Auto-increment address", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            if (bIsOnline)
            {
                UnderlyingModel.AddColumn("State", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
                UnderlyingModel.AddColumn("CRC", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
        }

        public TreeTableView View { get; }

        public bool IsOnline { get; }

        /// <summary>A slave directly below the master.</summary>
        public void AddNode(MasterOverviewNode node)
        {
            UnderlyingModel.AddRootNode(node);
        }

        /// <summary>A slave behind another one (the node was made with the parent as its parent).</summary>
        public void AddChildNode(MasterOverviewNode parent, MasterOverviewNode node)
        {
            if (parent == null)
                return;
            RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
            View?.ExpandAll();
        }

        /// <summary>Tells the view that the node's values (state, CRC) changed.</summary>
        public void RaiseChanged(MasterOverviewNode node)
        {
            ITreeTableNode parent = node.Parent ?? UnderlyingModel.Sentinel;
            RaiseChanged(new TreeTableModelEventArgs(node.Parent, parent.GetIndex(node), node));
        }

        public void AdjustColumnWidths()
        {
            if (View == null)
                return;
            for (int i = 0; i < View.Columns.Count; i++)
                View.AdjustColumnWidth(i, true);
        }
    }
}
