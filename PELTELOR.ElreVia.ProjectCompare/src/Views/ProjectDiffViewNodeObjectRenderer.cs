// Part 185's own code that was not shipped, written for this build: the renderer of the object columns of the project diff.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Renders the object columns (the left project's and the right project's object) of the project diff tree from the
    /// <see cref="ProjectDiffViewNodeObjectData"/> in the node's cell value: background, image and name in its colour and
    /// font style, and a gray right border; the right column is indented by the tree level.
    /// </summary>
    internal class ProjectDiffViewNodeObjectRenderer : ITreeTableViewRenderer
    {
        private readonly bool _bIndent;

        public static readonly ProjectDiffViewNodeObjectRenderer Indent = new ProjectDiffViewNodeObjectRenderer(true);

        public static readonly ProjectDiffViewNodeObjectRenderer NoIndent = new ProjectDiffViewNodeObjectRenderer(false);

        ProjectDiffViewNodeObjectRenderer(bool bIndent)
        {
            _bIndent = bIndent;
        }

        /// <summary>Draws the cell as <see cref="GenericDiffViewNodeRenderer"/> draws its data.</summary>
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            ProjectDiffViewNodeObjectData data = node.CellValues[nColumnIndex] as ProjectDiffViewNodeObjectData;

            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ColumnOriented);
            if (_bIndent)
            {
                rect.X += GenericDiffViewNodeRenderer.GetLevel(node) * view.Indent;
                rect.Width -= GenericDiffViewNodeRenderer.GetLevel(node) * view.Indent;
            }

            if (data != null)
            {
                using (Brush brush = new SolidBrush(data.BackColor))
                {
                    g.FillRectangle(brush, _bIndent ? node.GetBounds(nColumnIndex, CellBoundsPortion.Indented) : rect);
                }

                rect.X += 2;
                rect.Width -= 2;

                if (data.Image != null && rect.Width > SystemInformation.SmallIconSize.Width + 4)
                {
                    g.DrawImage(data.Image, rect.X, rect.Y + (rect.Height - data.Image.Height) / 2, data.Image.Width, data.Image.Height);
                    rect.X += data.Image.Width + 4;
                    rect.Width -= data.Image.Width + 4;
                }

                using (Brush brush = new SolidBrush(data.ForeColor))
                using (Font cellFont = new Font(view.Font, data.FontStyle))
                {
                    g.DrawString(data.Name ?? string.Empty, cellFont, brush, rect, GenericDiffViewNodeRenderer.STRING_FORMAT);
                }
            }

            g.DrawLine(Pens.Gray, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);
        }

        /// <summary>The name of the cell's object; empty without one.</summary>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null) throw new ArgumentNullException("node");

            ProjectDiffViewNodeObjectData data = node.CellValues[nColumnIndex] as ProjectDiffViewNodeObjectData;
            return data != null ? data.Name ?? string.Empty : string.Empty;
        }
    }
}
