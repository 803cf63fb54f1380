/*
 * Draws the expression column with leaf rows in bold and rows that have children in regular style,
 * so elements that carry a final comment stand out.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    class ExpressionRenderer:LabelTreeTableViewRenderer
    {
        internal ExpressionRenderer() : base(false)
        {
        }

        /// <summary>
        /// フォントスタイル
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ArrayCommentsNode arrayNode = node.View.GetModelNode(node) as ArrayCommentsNode;
            if (arrayNode != null)
            {
                // Reading HasChildren builds the node's children if they are not built yet, so
                // drawing a row can fill its data.
                if (arrayNode.HasChildren)
                    return System.Drawing.FontStyle.Regular;
                else
                    return System.Drawing.FontStyle.Bold;
            }
            return System.Drawing.FontStyle.Regular; 
        }
    }
}
