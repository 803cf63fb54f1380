/*
 * Renders alias address cells in the device scan tree table and flags duplicate addresses.
 * DrawCell skips fixed devices and draws the normal label. For a column below index 7 that holds a
 * value, it runs the duplicate check, which searches the whole tree, draws a warning icon in the
 * cell and stores the outcome in the node item's DuplicatedAliasAddress. The tooltip and
 * serialized output read that stored flag, so they reflect the state as of the last time the cell
 * was drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Controls.Collections;
    using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Attributes;
    using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
    using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
    using PELTELOR.ElreVia.Controls.Controls;
    using PelreLin.FenlaRex.ControlLib.Utility;
    using System.Windows.Forms;

    [DLRProperty("PRODUCT_NAME", typeof(Resource))]
    [DLRProperty("COPY_TO_CLIPBOARD", typeof(Resource))]
    [DLRProperty("LOAD_IN_REASSIGNMENT", typeof(Resource))]
    [DLRProperty("DECEIVE_LOAD_IN_REASSIGNMENT", typeof(Resource))]
    [DLRProperty("GENEREATE_IEC_VARIABLE_TAG", typeof(Resource))]
    [DLRProperty("COPY_TO_LOAD_IN_REASSIGNMENT", typeof(Resource))]
    [DLRProperty("RESET_REPLACE", typeof(Resource))]
    [DLRProperty("DUPLICATED_ALIAS_ADDRESS", typeof(Resource))]
    [DLRProperty("ALIASADDRESS_WARNING", typeof(Resource))]
    [DLRProperty("ALIASADDRESS_WARNING_MESSAGE", typeof(Resource))]
    internal class AliasTreeTableViewRender : LabelTreeTableViewRenderEx, ITreeTableViewRenderer3
    {
        /// <summary>
        /// Warning icon drawn as an 18 by 18 pixel square in cells with a duplicate address; one
        /// image shared by all instances.
        /// </summary>
        protected static readonly Image s_duplicatedImage = Resource.StatusWarning;
        private bool CheckDuplicated { get; set; }
        /// <summary>
        /// Passing false for checkDuplicated turns off the duplicate search and icon, leaving only
        /// the label drawing.
        /// </summary>
        public AliasTreeTableViewRender(bool bPathEllipses, bool checkDuplicated = true) : base(bPathEllipses)
        {
            CheckDuplicated = checkDuplicated;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (!ShouldDrawCell(node, out var deviceScanNode))
            {
                return;
            }

            DrawCellInternal(node, nColumnIndex, g);

            // A cell whose value converts to null gets no duplicate check, and the item's stored
            // flag is left as it was.
            if (CheckDuplicated && ConvertToString(node.CellValues[nColumnIndex]) != null)
            {
                if (nColumnIndex < 7)
                {
                    if (deviceScanNode != null)
                    {
                        DrawAliasAddressWarning(node, nColumnIndex, g);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for fixed devices, so they get no drawing at all, and hands back the model
        /// node for the warning step. Being virtual, subclasses can change which rows are drawn.
        /// </summary>
        protected virtual bool ShouldDrawCell(TreeTableViewNode node, out ITreeTableNode deviceScanNode)
        {
            deviceScanNode = node.View.GetModelNode(node);
            var item = DeviceScanNodeEx.GetItemData(deviceScanNode);
            return !item.FixedDevice;
        }
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex) => true;

        /// <summary>
        /// Tooltip is the duplicate message only when the item's stored flag is set; otherwise,
        /// including when the row has no model node, it is the general alias address tooltip.
        /// </summary>
        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            var iTreeTableViewNode = node.View.GetModelNode(node);
            if (iTreeTableViewNode == null)
            {
                return Resource.ALIASADDRESS_TOOLTIP;
            }
            var item = DeviceScanNodeEx.GetItemData(iTreeTableViewNode);
            if (!item.DuplicatedAliasAddress)
            {
                return Resource.ALIASADDRESS_TOOLTIP;
            }
            return Resource.DUPLICATED_ALIAS_ADDRESS;
        }

        public string RendererType => "AliasTreeTableViewRender";

        public override Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            var dictionary = MyLabelTreeTableViewRendererEx.FormatSerializedRepresentation(this, node, nColumnIndex);
            return GetSerializedRepresentation(node, nColumnIndex, dictionary);
        }

        /// <summary>
        /// Adds Tooltip and DuplicatedAlias to the given dictionary. DuplicatedAlias is "True" or
        /// "False" in invariant culture, or an empty string when the view node has no model node.
        /// </summary>
        protected Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex, Dictionary<string, string> dictionary)
        {
            dictionary["Tooltip"] = GetStringRepresentation(node, nColumnIndex);
            var scanNode = node.View.GetModelNode(node);
            if (scanNode == null)
            {
                dictionary["DuplicatedAlias"] = string.Empty;
                return dictionary;
            }
            var item = DeviceScanNodeEx.GetItemData(scanNode);
            var value = item.DuplicatedAliasAddress;
            dictionary["DuplicatedAlias"] = value.ToString(CultureInfo.InvariantCulture);
            return dictionary;
        }

        protected void DrawAliasAddressWarning(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            var iTreeTableViewNode = node.View.GetModelNode(node);
            if (iTreeTableViewNode == null)
            {
                return;
            }
            // The icon sits flush with the right edge and bottom of the text area at x = Right -
            // 18, y = Top + Height - 18; for a cell 20 pixels high starting at Top 100, it lands
            // at y 102.
            var rectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.TextRectangle);

            var item = DeviceScanNodeEx.GetItemData(iTreeTableViewNode);
            // A node with alias disabled is never marked duplicate, and any earlier flag on it is
            // cleared.
            if (NotEnableAlias(node))
            {
                item.DuplicatedAliasAddress = false;
            }
            else if (HaveDuplicatedAliasAddress(node.View.Nodes, node, nColumnIndex))
            {
                g.DrawImage(s_duplicatedImage, rectangle.Right - 18, rectangle.Top + (rectangle.Height - 18), 18, 18);
                item.DuplicatedAliasAddress = true;
            }
            else
            {
                item.DuplicatedAliasAddress = false;
            }
        }

        /// <summary>
        /// Walks the tree depth-first from the given collection and compares the target cell's text
        /// with the same column in every other node by ordinal equality. An empty or unreadable
        /// target value never counts as a duplicate. Nodes with alias disabled are not compared,
        /// but their children still are. The node itself is skipped by reference, so two enabled
        /// rows both holding "12" each find the other and both get flagged.
        /// </summary>
        private bool HaveDuplicatedAliasAddress(TreeTableViewNodeCollection nodes, TreeTableViewNode node, int nColumnIndex)
        {
            if (!TreeTableHelper.GetCellValueByIndex(node, nColumnIndex, out string TargetAliasAddress) || string.IsNullOrEmpty(TargetAliasAddress))
            {
                return false;
            }
            foreach (TreeTableViewNode node2 in nodes)
            {
                // 如果被排除選取，不應該比較，甚至不應該顯示 Alias Address 有衝突
                if (NotEnableAlias(node2))
                {
                    if (HaveDuplicatedAliasAddress(node2.Nodes, node, nColumnIndex))
                    {
                        return true;
                    }
                    continue;
                }

                if (TreeTableHelper.GetCellValueByIndex(node2, nColumnIndex, out string Alias) && string.Equals(Alias, TargetAliasAddress, StringComparison.Ordinal) && node2 != node)
                {
                    return true;
                }

                // 如果沒有找到，檢查 node2 的子節點
                if (HaveDuplicatedAliasAddress(node2.Nodes, node, nColumnIndex))
                {
                    return true;
                }
            }
            return false;
        }
        public virtual bool NotEnableAlias(TreeTableViewNode node)
        {
            if (!TreeTableHelper.GetEnableAlias(node))
            {
                return true;
            }
            return false;
        }
    }
}
