// Written for this build: part of 116's own code that was not shipped: the renderer that marks a cell with a problem.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer
{
    /// <summary>
    /// Draws the cell's text (gray when the column is disabled) and underlines it in red when the cell has a problem;
    /// the column is at least its minimum width wide.
    /// </summary>
    public class ProblemIndicatingTreeTableViewRenderer : ColumnWidthPreservingTreeTableRenderer
    {
        const string ELLIPSIS = "...";
        readonly int _iMinWidth;

        public ProblemIndicatingTreeTableViewRenderer(int iMinWidth, bool bDisabled)
            : base(false)
        {
            _iMinWidth = iMinWidth;
            Disabled = bDisabled;
        }

        /// <summary>A disabled column shows its cells gray.</summary>
        public bool Disabled { get; set; }

        protected static Brush ProblemIndicatingBrush
        {
            get { return new SolidBrush(Color.Red); }
        }

        /// <summary>Whether the cell's value has a problem; none by default.</summary>
        protected virtual bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return Disabled ? new SolidBrush(Color.DarkGray) : base.GetForeColorBrush(node, nColumnIndex);
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            int nWidth = base.GetPreferredWidth(node, nColumnIndex, g);
            return IsStoredColumnWidthAvailable(node, nColumnIndex) || nWidth > _iMinWidth ? nWidth : _iMinWidth;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            base.DrawCell(node, nColumnIndex, g);
            DrawCellProblemIndicating(node, nColumnIndex, g);
        }

        /// <summary>A red line under the cell when it has a problem.</summary>
        protected void DrawCellProblemIndicating(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null || g == null || !ExistsProblem(node, nColumnIndex))
                return;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
            using (Pen pen = new Pen(Color.Red))
                g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
        }

        /// <summary>Draws the picture at the right end of the cell.</summary>
        protected void DrawIconRightJustified(Image image, TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (image == null || node == null || g == null)
                return;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
            g.DrawImage(image, bounds.Right - image.Width, bounds.Top);
        }

        /// <summary>The text, shortened (with "...") to fit the width.</summary>
        public static string GetTruncatedText(string stText, int iWidth, Font font)
        {
            if (string.IsNullOrEmpty(stText) || font == null || TextRenderer.MeasureText(stText, font).Width <= iWidth)
                return stText ?? string.Empty;
            for (int nLength = stText.Length - 1; nLength > 0; nLength--)
            {
                string stShort = stText.Substring(0, nLength) + ELLIPSIS;
                if (TextRenderer.MeasureText(stShort, font).Width <= iWidth)
                    return stShort;
            }
            return string.Empty;
        }

        /// <summary>The cell's text, shortened to the width.</summary>
        protected string GetTruncatedText(TreeTableView view, TreeTableViewNode node, int nColumnIndex, int iWidth)
        {
            return GetTruncatedText(view, node, nColumnIndex, iWidth, GetStringRepresentation(node, nColumnIndex), null);
        }

        /// <summary>The cell's text (the default when it is empty), shortened to the width.</summary>
        protected string GetTruncatedText(TreeTableView view, TreeTableViewNode node, int nColumnIndex, int iWidth, string stDefault)
        {
            return GetTruncatedText(view, node, nColumnIndex, iWidth, GetStringRepresentation(node, nColumnIndex), stDefault);
        }

        /// <summary>The text (the default when it is empty), shortened to the width.</summary>
        protected string GetTruncatedText(TreeTableView view, TreeTableViewNode node, int nColumnIndex, int iWidth, string stText, string stDefault)
        {
            string stShown = string.IsNullOrEmpty(stText) && stDefault != null ? stDefault : stText;
            return GetTruncatedText(stShown, iWidth, view == null ? null : view.Font);
        }

        /// <summary>Whether the cell's text is too long for it.</summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null || node.View == null)
                return false;
            string stText = GetStringRepresentation(node, nColumnIndex);
            return TextRenderer.MeasureText(stText ?? string.Empty, node.View.Font).Width > node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea).Width;
        }
    }
}
