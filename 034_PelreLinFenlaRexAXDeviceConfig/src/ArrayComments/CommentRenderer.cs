/*
 * Draws comment cells so the placeholder stands out. When a node's cell text equals Utility.HINT,
 * the font is italic and the text gray; other cells and other node types use the regular style and
 * base color. Both checks read the node's GetValue for the column, which returns the placeholder
 * for empty comments.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Drawing;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    class CommentRenderer:LabelTreeTableViewRenderer
    {
        internal CommentRenderer() : base(false)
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
            // Rows that are not ArrayCommentsNode, such as marker rows, are drawn regular.
            ArrayCommentsNode cmmentNode = node.View.GetModelNode(node) as ArrayCommentsNode;
            if(cmmentNode == null)
                return System.Drawing.FontStyle.Regular;
            else
            {
                var comment = cmmentNode.GetValue(nColumnIndex).ToString();
                // Ordinal comparison, so only the exact placeholder text is italic; text that
                // differs only in case stays regular.
                if (!string.IsNullOrEmpty(comment) && string.Equals(comment, Utility.HINT, StringComparison.Ordinal))
                {
                    return System.Drawing.FontStyle.Italic;
                }
                else
                {
                    return System.Drawing.FontStyle.Regular; 
                }
            }
        }

        /// <summary>
        /// 前景色のブラシ取得
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ArrayCommentsNode cmmentNode = node.View.GetModelNode(node) as ArrayCommentsNode;
            if (cmmentNode == null)
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }

            var comment = cmmentNode.GetValue(nColumnIndex).ToString();
            if (!string.IsNullOrEmpty(comment) && string.Equals(comment, Utility.HINT))
            {
                // A new gray brush is created for each placeholder cell drawn.
                return new SolidBrush(SystemColors.GrayText);
            }
            else
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }
        }

    }
}
