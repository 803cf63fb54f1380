/*
 * Picks the fore colour and font style for plain label cells from the model node behind each view
 * row. Unknown-metric nodes, and metric nodes that are not up to date for the column, are drawn
 * gray. Provider nodes are drawn bold, and all other nodes are drawn as the base label renderer
 * draws them. Only the single NormalString instance exists, built without path ellipses.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.LicensedSoftwareMetrics
{
    internal class DisableSupportingLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private DisableSupportingLabelTreeTableViewRenderer(bool bPathEllipses)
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

            // The type test comes before the up-to-date test here. Both branches return gray, so
            // swapping their order would not change the result; either condition alone grays the
            // cell.
            UnknownLicensedSoftwareMetricNode unknownStructureNode = currentLsmNode as UnknownLicensedSoftwareMetricNode;
            if (unknownStructureNode != null)
            {
                return new SolidBrush(Color.Gray);
            }

            if (!currentLsmNode.IsUpToDate(nColumnIndex))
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

            return FontStyle.Bold;
        }

        internal static ITreeTableViewRenderer NormalString { get; } = new DisableSupportingLabelTreeTableViewRenderer(false);
    }
}
