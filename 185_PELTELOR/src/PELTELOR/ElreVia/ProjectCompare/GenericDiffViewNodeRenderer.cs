/*
 * Draws and measures tree-table cells for the generic diff view, where each cell value is a
 * GenericDiffViewNodeData holding a diff node, its colors and a font style. DrawCell,
 * GetPreferredWidth and GetEditableArea each start from the column-oriented cell bounds. For the
 * indenting instance they also shift those bounds right by the node's depth times the view's
 * indent. All text is drawn and measured through one shared StringFormat, so measured widths match
 * what is painted. The two shared instances, Indent and NoIndent, cover both layouts.
 */
using System;
using System.Text;

using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class GenericDiffViewNodeRenderer : ITreeTableViewRenderer
    {
        /// <summary>
        /// When true, cell content is pushed right by GetLevel(node) * view.Indent; set only for
        /// the Indent instance.
        /// </summary>
        private readonly bool _bIndent;

        public static readonly GenericDiffViewNodeRenderer Indent = new GenericDiffViewNodeRenderer(true);
        public static readonly GenericDiffViewNodeRenderer NoIndent = new GenericDiffViewNodeRenderer(false);

        // all renderers must use the same tab stops and string alignment to avoid layout problems (don't make GetPreferredWidth incorrect)
        internal static readonly StringFormat STRING_FORMAT;

        /// <summary>
        /// Typographic format with no wrapping and trailing spaces measured, so MeasureString in
        /// GetPreferredWidth sees the same text extent DrawString paints; text that does not fit is
        /// cut with an ellipsis, and '&amp;' is drawn literally instead of as a hotkey prefix.
        /// </summary>
        static GenericDiffViewNodeRenderer()
        {
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;

            // Tab stops at 50 and 100 units from the start of the text.
            float[] tabStops = { 50f, 50f };
            STRING_FORMAT.SetTabStops(0f, tabStops);
        }

        internal GenericDiffViewNodeRenderer(bool bIndent)
        {
            _bIndent = bIndent;
        }

        #region ITreeTableViewRenderer Members

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            GenericDiffViewNodeData data = node.CellValues[nColumnIndex] as GenericDiffViewNodeData;

            // With indenting, X moves right and Width shrinks by the same amount, so rect.Right
            // stays fixed and the separator line below stays on the cell edge. Example: depth 2
            // with indent 16 moves X by 32.
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ColumnOriented);
            if (_bIndent)
            {
                rect.X += GetLevel(node) * node.View.Indent;
                rect.Width -= GetLevel(node) * node.View.Indent;
            }

            if (data != null)
            {
                using (Brush brush = new SolidBrush(data.BackColor))
                {
                    // With indenting, the background fills the view's Indented bounds rather than
                    // the shifted rectangle.
                    g.FillRectangle(brush, _bIndent ? node.GetBounds(nColumnIndex, CellBoundsPortion.Indented) : rect);
                }

                // 2-pixel padding before the icon or text.
                rect.X += 2;
                rect.Width -= 2;

                if (data.Node != null && data.Node.Icon != null)
                {
                    // The icon is drawn only when the remaining width exceeds the system small
                    // icon width plus 4; otherwise the text gets the whole space.
                    if (rect.Width > SystemInformation.SmallIconSize.Width + 4)
                    {
						Rectangle boundsIcon = rect;
						// Centers the icon vertically: a 20-pixel row with a 16-pixel icon gives
						// an offset of 2. The text then starts after the icon width plus a 4-pixel
						// gap.
						boundsIcon.Y += (rect.Height - data.Node.Icon.Height) / 2;
						boundsIcon.Height -= (rect.Height - data.Node.Icon.Height) / 2;
                        g.DrawIconUnstretched(data.Node.Icon, boundsIcon);
                        rect.X += data.Node.Icon.Width + 4;
                        rect.Width -= data.Node.Icon.Width + 4;
                    }
                }

                using (Brush brush = new SolidBrush(data.ForeColor))
                using (Font cellFont = new Font(view.Font, data.FontStyle))
                {
                    g.DrawString(GetString(data.Node), cellFont, brush, rect, STRING_FORMAT);
                }
            }

            // Column separator, drawn even when the cell holds no data.
            g.DrawLine(Pens.Gray, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");

            GenericDiffViewNodeData data = node.CellValues[nColumnIndex] as GenericDiffViewNodeData;

            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ColumnOriented);
            if (_bIndent)
            {
                rect.X += GetLevel(node) * node.View.Indent;
                rect.Width -= GetLevel(node) * node.View.Indent;
            }
            if (data.Node != null && data.Node.Icon != null)
            {
                rect.X += data.Node.Icon.Width;
                rect.Width -= data.Node.Icon.Width;
            }
            return rect;
        }

        /// <summary>
        /// Sum of the icon width, the measured text width and, for the indenting instance, the
        /// depth indent; 0 when the cell holds no GenericDiffViewNodeData.
        /// </summary>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            GenericDiffViewNodeData data = node.CellValues[nColumnIndex] as GenericDiffViewNodeData;

            int nWidth = 0;

            if (data == null)
                return nWidth;

            if (data.Node != null && data.Node.Icon != null)
            {
                nWidth += data.Node.Icon.Width;
            }

            using (Font font = new Font(view.Font, data.FontStyle))
            {
                nWidth += (int)g.MeasureString(GetString(data.Node), font, -1, STRING_FORMAT).Width;
            }

            if (_bIndent)
            {
                nWidth += GetLevel(node) * node.View.Indent;
            }

            return nWidth;
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null) throw new ArgumentNullException("node");

            GenericDiffViewNodeData data = node.CellValues[nColumnIndex] as GenericDiffViewNodeData;

            if (data == null)
                return string.Empty;
            else
                return GetString(data.Node);
        }

        #endregion

        /// <summary>
        /// Counts the steps up the Parent chain: a node without a parent is level 0, its children
        /// are level 1, and so on.
        /// </summary>
        internal static int GetLevel(TreeTableViewNode node)
        {
            int nLevel = -1;
            for (; node != null; node = node.Parent) nLevel++;
            return nLevel;
        }

        /// <summary>
        /// Null nodes display as empty text.
        /// </summary>
        private static string GetString(IDiffGenericNode node)
        {
            return node != null ? node.GetString() : string.Empty;
        }
    }
}
