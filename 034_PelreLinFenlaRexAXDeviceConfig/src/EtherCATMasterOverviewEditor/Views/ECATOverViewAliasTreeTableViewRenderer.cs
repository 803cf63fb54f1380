/*
 * Draws the alias column of the EtherCAT master overview tree table and flags rows whose model
 * node reports a duplicate alias. DrawCell lets the base renderer paint the cell and then lays a
 * warning icon over it. NeedsTooltip, GetStringRepresentation and GetSerializedRepresentation each
 * resolve the model node through TryGetMasterOverviewNode and read the same DuplicateAlias flag,
 * so the icon, tooltip text and serialized keys follow one source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Controls.Controls;

using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Views
{
    public class ECATOverViewAliasTreeTableViewRenderer : DIALabelTreeTableViewRenderer
    {
        public ECATOverViewAliasTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
        {
        }

        public ECATOverViewAliasTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly) : base(bPathEllipses, bConsiderReadOnly)
        {
        }

        /// <summary>
        /// One image per renderer instance, drawn at its own pixel size in every flagged cell.
        /// </summary>
        private readonly Image DUPLICATED_IMG = Resource.StatusWarning;

        private const int DEFAULT_OFFSET = 2;


        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // A cell whose value converts to null gets nothing drawn, neither the base text nor
            // the warning icon.
            if (ConvertToString(node.CellValues[nColumnIndex]) == null)
            {
                return;
            }

            // The base text is painted first, so the icon drawn afterwards sits on top of the
            // right end of the text area.
            base.DrawCell(node, nColumnIndex, g);

            // Draw warning icon if the alias address is duplicated
            MasterOverviewNode overviewNode = view.GetModelNode(node) as MasterOverviewNode;
            if (overviewNode == null)
            {
                return;
            }

            if (!overviewNode.DuplicateAlias)
            {
                return;
            }

            // The icon is right-aligned and centred vertically with integer division: for Top 10,
            // Height 20 and an icon 16 high, y = 10 + (20 - 16) / 2 = 12.
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ExcludingNode);
            g.DrawImage(DUPLICATED_IMG, 
                bounds.Right - DUPLICATED_IMG.Width,
                bounds.Top + (bounds.Height - DUPLICATED_IMG.Height) / 2,
                DUPLICATED_IMG.Width, DUPLICATED_IMG.Height);
        }

        public override bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            if (!TryGetMasterOverviewNode(node, out var overviewNode))
            {
                return false;
            }

            return overviewNode.DuplicateAlias;
        }

        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (TryGetMasterOverviewNode(node, out var overviewNode) && overviewNode.DuplicateAlias)
            {
                return Resource.ECAT_OVERVIEW_DUPLICATED_ALIAS_ADDRESS;
            }

            return string.Empty;
        }

        public override Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node,
            int nColumnIndex)
        {
            Dictionary<string, string> baseSerialization = base.GetSerializedRepresentation(node, nColumnIndex);

            // An empty base result is handed back unchanged, without Tooltip or DuplicatedAlias
            // keys.
            if (!baseSerialization.Any())
            {
                return baseSerialization;
            }

            baseSerialization["Tooltip"] = GetStringRepresentation(node, nColumnIndex);

            // Without a MasterOverviewNode the key holds an empty string, which differs from the
            // "False" written for a model node that has no duplicate.
            if (!TryGetMasterOverviewNode(node, out var overviewNode))
            {
                baseSerialization["DuplicatedAlias"] = string.Empty;
                return baseSerialization;
            }

            baseSerialization["DuplicatedAlias"] = overviewNode.DuplicateAlias.ToString();

            return baseSerialization;
        }

        private static bool TryGetMasterOverviewNode(TreeTableViewNode node,
            out MasterOverviewNode masterOverviewNode)
        {
            masterOverviewNode = null;

            // A null node, a null view, or a model node of another type all give false, with the
            // out value left null.
            if (!(node?.View?.GetModelNode(node) is MasterOverviewNode catNode))
            {
                return false;
            }

            masterOverviewNode = catNode;

            return true;
        }
    }
}
