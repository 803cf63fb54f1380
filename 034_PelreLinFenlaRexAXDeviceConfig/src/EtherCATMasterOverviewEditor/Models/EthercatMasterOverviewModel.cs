/*
 * Holds the column layout and node tree of the EtherCAT master overview table and keeps its view
 * in step. The constructor builds different columns for offline and online mode, so column
 * positions differ between the two; looking a column up by name goes through TryGetColumn. Nodes
 * are added at root level or reported as inserted under a parent, with view updates bracketed by
 * BeginUpdate and EndUpdate, and errors there are logged rather than thrown. Tree walks start at
 * the Sentinel root when no parent is given and visit descendants before the node itself. GUID
 * lookup and the duplicate alias check both use this order.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Controls.Controls;
    using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls;
    using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Views;
    using PelreLin.FenlaRex.AXDeviceConfig.Resources;
    using PelreLin.FenlaRex.CommonUtilities;

    public class EthercatMasterOverviewModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Offline mode yields six columns: name, address, optional, enable identification,
        /// identification and alias. Online mode yields seven: name, address, optional,
        /// identification, alias, state and CRC. The last AddColumn argument is !bIsOnline for
        /// optional, identification and alias, true for enable identification and false for the
        /// rest.
        /// </summary>
        public EthercatMasterOverviewModel(TreeTableView view, bool bIsOnline)
        {
            this.View = view;
            this.UnderlyingModel.AddColumn(
                Resource.ECAT_OVERVIEW_NAME_CAPTION,
                HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            this.UnderlyingModel.AddColumn(
                Resource.ECAT_OVERVIEW_ADDRESS_CAPTION,
                HorizontalAlignment.Left,
                FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls.DIALabelTreeTableViewRenderer.NormalStringWithReadOnly,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            this.UnderlyingModel.AddColumn(
                Resource.ECAT_OVERVIEW_OPTIONAL_CAPTION,
                HorizontalAlignment.Left,
                FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls.DIACheckBoxTreeTableViewRenderer.DIACheckBoxWithReadOnly,
                CheckBoxTreeTableViewEditor.CheckBox,
                !bIsOnline);

            if (!bIsOnline)
            {
                this.UnderlyingModel.AddColumn(
                    Resource.ECAT_OVERVIEW_ENABLE_IDENTIFICATION_CAPTION,
                    HorizontalAlignment.Left,
                    FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls.DIACheckBoxTreeTableViewRenderer.DIACheckBoxWithReadOnly,
                    CheckBoxTreeTableViewEditor.CheckBox,
                    true);
            }

            this.UnderlyingModel.AddColumn(
                Resource.ECAT_OVERVIEW_IDENTIFICATION_CAPTION,
                HorizontalAlignment.Left,
                new EnumerationTreeTableViewRenderer<Identifications>(),
                new ECATSlaveIdentityEnumTreeTableViewEditor(false),
                !bIsOnline);

            // The alias editor is numeric and limited by the station alias constants from
            // Utilities.
            this.UnderlyingModel.AddColumn(
                Resource.ECAT_OVERVIEW_ALIAS_CAPTION,
                HorizontalAlignment.Left,
                new ECATOverViewAliasTreeTableViewRenderer(false, true),
                new NumericTextBoxTreeTableViewEditor(Utilities.STATION_ALIAS_MAXIMUM, Utilities.STATION_ALIAS_MINIMUM, 0, 1M),
                !bIsOnline);

            if (bIsOnline)
            {
                this.UnderlyingModel.AddColumn(
                    Resource.ECAT_OVERVIEW_STATE_CAPTION,
                    HorizontalAlignment.Left,
                    FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls.DIALabelTreeTableViewRenderer.NormalString,
                    TextBoxTreeTableViewEditor.TextBox,
                    false);

                this.UnderlyingModel.AddColumn(
                    Resource.ECAT_OVERVIEW_CRC_CAPTION,
                    HorizontalAlignment.Left,
                    FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls.DIALabelTreeTableViewRenderer.NormalString,
                    TextBoxTreeTableViewEditor.TextBox,
                    false);
            }
        }

        public TreeTableView View { get; }

        /// <summary>
        /// EndUpdate sits in finally so the view leaves update mode even when AddRootNode throws;
        /// the exception is only logged.
        /// </summary>
        public void AddNode(ITreeTableNode node)
        {
            try
            {
                this.View.BeginUpdate();
                this.UnderlyingModel.AddRootNode(node);
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
            finally
            {
                this.View.EndUpdate();
            }
        }

        /// <summary>
        /// Does not attach the node: it raises Inserted at parent.GetIndex(node), so the node must
        /// already be a child of parent. The whole tree is then expanded so the new child is
        /// visible.
        /// </summary>
        public void AddChildNode(ITreeTableNode parent, ITreeTableNode node)
        {
            try
            {
                if (parent == null)
                {
                    return;
                }

                this.View.BeginUpdate();

                this.RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));

                this.View.ExpandAll();
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
            finally
            {
                this.View.EndUpdate();
            }
        }

        /// <summary>
        /// Root nodes have no Parent, so their index comes from the Sentinel and the event's parent
        /// argument is null.
        /// </summary>
        public void RaiseChanged(ITreeTableNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            else
            {
                int index = node.Parent != null ? node.Parent.GetIndex(node) : this.UnderlyingModel.Sentinel.GetIndex(node);
                base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
            }
        }

        /// <summary>
        /// Auto-sizes every view column; unlike the view's AdjustColumnWidthEx, it adds no extra
        /// width for check box columns.
        /// </summary>
        internal void AdjustColumnWidths()
        {
            for (int colIndex = 0; colIndex < this.View.Columns.Count; colIndex++)
            {
                this.View.AdjustColumnWidth(colIndex, true);
            }
        }

        public void ClearAll()
        {
            this.UnderlyingModel.ClearRootNodes();
        }

        /// <summary>
        /// Matches column names without regard to case. On failure, index equals the column count
        /// and column holds the last column checked, or null when there are no columns.
        /// </summary>
        internal bool TryGetColumn(string colName, out TreeTableViewColumn column, out int index)
        {
            column = null;
            int columnCount = this.UnderlyingModel.ColumnCount;
            for (index = 0; index < columnCount; index++)
            {
                column = this.UnderlyingModel.GetColumn(index);

                if (column.Name.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Searches depth-first: a child's subtree is searched before the child itself, and the
        /// first MasterOverviewNode whose meta object GUID matches is returned. A null parent
        /// starts at the Sentinel. Nodes of other types are walked through but never matched.
        /// </summary>
        internal bool TryGetNode(ITreeTableNode parenetNode, Guid guid, out MasterOverviewNode node)
        {
            node = null;
            int childCount = parenetNode == null ? this.Sentinel.ChildCount : parenetNode.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                ITreeTableNode childNode = parenetNode == null ? this.Sentinel.GetChild(i) : parenetNode.GetChild(i);
                if (childNode.HasChildren)
                {
                    if (this.TryGetNode(childNode, guid, out node))
                    {
                        return true;
                    }
                }

                MasterOverviewNode overviewNode = childNode as MasterOverviewNode;
                if (overviewNode != null)
                {
                    if (overviewNode.MetaObject.ObjectGuid.Equals(guid))
                    {
                        node = overviewNode;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only nodes editable in the given column take part. Example: editable aliases 5, 5 and 7
        /// plus a read-only node with alias 7 flag both 5s. The editable 7 is unique among editable
        /// nodes, and the read-only node is set to false. Every node's flag is rewritten, which
        /// clears earlier marks.
        /// </summary>
        internal void CheckDuplicatedAlias(int columnIndex)
        {
            var nodes = new List<MasterOverviewNode>();
            var viewNodes = new List<TreeTableViewNode>();
            this.GetAllNodes(null, ref nodes, ref viewNodes);
            if (!nodes.Any())
            {
                return;
            }

            var duplicatedAlias = nodes.
                Where(n => n.IsEditable(columnIndex)).
                GroupBy(n => n.Alias).
                Where(g => g.Count() > 1).
                Select(g => g.Key).
                ToList();

            nodes.ForEach(n => n.DuplicateAlias = n.IsEditable(columnIndex) && duplicatedAlias.Contains(n.Alias));

            // Cells are drawn straight through the column renderer with a fresh Graphics, so the
            // new flags show without waiting for a repaint.
            using (var graphics = this.View.CreateGraphics())
            {
                var renderer = this.View.GetColumnRenderer(columnIndex);
                foreach (var viewNode in viewNodes)
                {
                    renderer.DrawCell(viewNode, columnIndex, graphics);
                }
            }
        }

        /// <summary>
        /// Appends in post-order, descendants before their parent. A view node is added for each
        /// MasterOverviewNode, so the two lists line up by position.
        /// </summary>
        internal void GetAllNodes(ITreeTableNode parenetNode, ref List<MasterOverviewNode> nodes, ref List<TreeTableViewNode> viewNodes)
        {
            int childCount = parenetNode == null ? this.Sentinel.ChildCount : parenetNode.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                ITreeTableNode node = parenetNode == null ? this.Sentinel.GetChild(i) : parenetNode.GetChild(i);
                if (node.HasChildren)
                {
                    this.GetAllNodes(node, ref nodes, ref viewNodes);
                }
                MasterOverviewNode masterNode = node as MasterOverviewNode;
                if (masterNode != null)
                {
                    nodes.Add(masterNode);
                    viewNodes.Add(this.View.GetViewNode(masterNode));
                }
            }
        }
    }
}
