/*
 * Draws URL cells in italics. When a cell's text is blank it paints a one-line hint instead, and
 * the preferred width is measured from that hint as well, so an empty row is wide enough to show
 * it. One shared instance is exposed through UrlsMultilineString.
 */
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// TreeTableViewRenderer to draw a hint text when the text of the item is empty
    /// </summary>
    class UrlsMultiLineTextTreeTableViewRenderer : MultilineTextTreeTableViewRenderer
    {
        private static ITreeTableViewRenderer s_multilineString = new UrlsMultiLineTextTreeTableViewRenderer();
        private static readonly int MAX_STRING_LENGTH = 4096;

        public static ITreeTableViewRenderer UrlsMultilineString
        {
            get { return s_multilineString; }
        }

        /// <summary>
        /// Paints the content of the cell
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Nothing is drawn when the node, the graphics or the view is missing.
            if (node != null && g != null && node.View != null)
            {
                TreeTableView view = node.View;
                string text = (node.CellValues[nColumnIndex]) as string;
                if (String.IsNullOrWhiteSpace(text))
                {
                    string stText = Strings.DeviceDownloadNoUrlSpecified;
                    // Each kind of line break becomes two spaces so the hint draws on one line.
                    // "\r\n" is replaced first so it yields two spaces, not four.
                    stText = stText.Replace("\r\n", "  ");
                    stText = stText.Replace("\r", "  ");
                    stText = stText.Replace("\n", "  ");
                    StringFormat sf = GetStringFormat(view, nColumnIndex);
                    Rectangle rb = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
                    // Leaves a 2-pixel margin on the left of the label bounds and shrinks the
                    // width by the same amount, so the right edge stays where it was.
                    rb.X += 2; rb.Width = rb.Width - 2;
                    using (Brush bBack = GetBackColorBrush(node, nColumnIndex))
                    {
                        g.FillRectangle(bBack, rb);
                    }
                    using (Brush bText = GetForeColorBrush(node, nColumnIndex))
                    {
                        using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                        {
                            // Hint text longer than 4096 characters is cut to that length before
                            // drawing.
                            if (stText.Length > MAX_STRING_LENGTH)
                                stText = stText.Substring(0, MAX_STRING_LENGTH);
                            g.DrawString(stText, font, bText, rb, sf);
                        }
                    }

                }
                else
                {
                    base.DrawCell(node, nColumnIndex, g);
                }
            }
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            string text = GetStringForPreferredWidth(node, nColumnIndex);
            // Blank cells are measured by the hint text so the column can show it.
            if (string.IsNullOrWhiteSpace(text))
                text = Strings.DeviceDownloadNoUrlSpecified;
            int width = 0;
            if (!String.IsNullOrEmpty(text))
            {
                GetStringFormat(view, nColumnIndex);
                using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                {
                    width = TextRenderer.MeasureText(text, font).Width;
                }
                // Adds a 2-pixel gap between columns. For example, text 120 pixels wide gives 122.
                width += 2; //gap between columns
            }
            else
                width = 2; //default for empty text
            return width;
        }

        /// <summary>
        /// Italic for every cell. Here it sets the font for both the hint drawing and the width
        /// measurement.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return FontStyle.Italic;
        }
    }
}
