/*
 * Picks the text colour and font style for icon-plus-label cells from the model node behind each
 * view row. Licensed software metric nodes are drawn gray when the column is not up to date or
 * when the node is an unknown-metric node. Provider nodes are drawn bold, and every other node is
 * drawn as the base renderer draws it. The constructor is private, so the only instance is the one
 * exposed by NormalString, created without path ellipses.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.LicensedSoftwareMetrics
{
    internal class DisableSupportingIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
    {
        private DisableSupportingIconLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            AbstractLicensedSoftwareMetricNode currentLsmNode = node.View.GetModelNode(node) as AbstractLicensedSoftwareMetricNode;
            if (currentLsmNode == null)
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }

            // The up-to-date check runs first. An unknown-metric node's IsUpToDate always returns
            // true, so such a node passes this check and is grayed by the type check below
            // instead.
            if (!currentLsmNode.IsUpToDate(nColumnIndex))
            {
                return new SolidBrush(Color.Gray);
            }

            UnknownLicensedSoftwareMetricNode unknownStructureNode = currentLsmNode as UnknownLicensedSoftwareMetricNode;
            if (unknownStructureNode != null)
            {
                return new SolidBrush(Color.Gray);
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            LicensedSoftwareMetricProviderNode lsmProvider = node.View.GetModelNode(node) as LicensedSoftwareMetricProviderNode;
            if (lsmProvider == null)
            {
                return base.GetFontStyle(node, nColumnIndex);
            }

            // Bold applies to every column of a provider row, whatever nColumnIndex is.
            return FontStyle.Bold;
        }

        internal static ITreeTableViewRenderer NormalString { get; } = new DisableSupportingIconLabelTreeTableViewRenderer(false);
    }
}
