using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// A Renderer implementation for the node diff column
    /// </summary>
    internal class ProjectDiffViewNodeDiffRenderer : ITreeTableViewRenderer
    {
        #region Public members

        /// <summary>
        /// Shared stateless instance; the renderer holds no per-view state, so one object can serve
        /// every column.
        /// </summary>
        public static readonly ProjectDiffViewNodeDiffRenderer Singleton = new ProjectDiffViewNodeDiffRenderer();

        #endregion Public members

        #region Implementation of ITreeTableViewRenderer

        /// <summary>
        /// Gets the index of the image at the given coordinates, or -1 if there is none.
        /// </summary>
        /// <param name="node">The node (may not be null).</param>
        /// <param name="nColumnIndex">The column index.</param>
        /// <param name="x">The x-coordinate.</param>
        /// <param name="y">The y-coordinate.</param>
        /// <param name="imageRect">The rectangle of the specified image.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is null.</exception>
        /// <exception cref="ArgumentException">The node is not associated with a view.</exception>
        internal int GetImageAt(TreeTableViewNode node, int nColumnIndex, int x, int y, out Rectangle imageRect)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            TreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            ProjectDiffViewNodeDiffData data = node.CellValues[nColumnIndex] as ProjectDiffViewNodeDiffData;
            Rectangle cell = node.GetBounds(nColumnIndex, CellBoundsPortion.CENTER);

            if (data != null)
            {
                // Images are centred by assuming 16 pixels per image: shifting left by half the
                // total (Length * 8) from the cell centre. With 3 images in a cell centred at
                // x=100, the first image starts at x=76.
                int currentX = cell.X + cell.Width / 2 - data.Images.Length * 8;

                for (int i = 0; i < data.Images.Length; i++)
                {
                    Image img = data.Images[i];

                    // Each image is centred vertically in the cell; this matches the rectangle
                    // DrawCell uses, so hit testing lines up with what is drawn.
                    Rectangle imageRectangle = new Rectangle(currentX, cell.Top + ((cell.Height - img.Height) / 2), img.Width, img.Height);

                    if (imageRectangle.Contains(x, y))
                    {
                        imageRect = imageRectangle;
                        return i;
                    }
                    // Stepping by the real image width means the layout is only truly centred when
                    // every image is 16 pixels wide.
                    currentX += img.Width;
                }
            }

            // Empty rectangle and -1 mean the point hit no image, including when the cell holds no
            // diff data.
            imageRect = Rectangle.Empty;
            return -1;
        }

        /// <summary>Draws a cell to the rendering buffer of a view.</summary>
        /// <param name="node">The node (may not be null).</param>
        /// <param name="nColumnIndex">The column index.</param>
        /// <param name="g">The <see cref="Graphics"/> object (may not be null).</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> or <paramref name="g"/> is null.</exception>
        /// <exception cref="ArgumentException">The node is not associated with a view.</exception>
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            TreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            ProjectDiffViewNodeDiffData data = node.CellValues[nColumnIndex] as ProjectDiffViewNodeDiffData;
            Rectangle cell = node.GetBounds(nColumnIndex, CellBoundsPortion.CENTER);

            if (data != null)
            {
                Brush brush = null;

                // Accepted state takes priority over the diff state, so an accepted difference
                // shows gold even when the sides differ.
                if (Common.IsAnythingAccepted(data.AcceptState))
                    brush = Brushes.Gold;
                else if (!Common.IsEqual(data.DiffState))
                    brush = Brushes.LightGray;
                else
                    brush = Brushes.White;

                // The whole cell is filled, not only the centre portion, so the background covers
                // any padding.
                g.FillRectangle(brush, node.GetBounds(nColumnIndex, CellBoundsPortion.ALL));

                // Same centring rule as GetImageAt; the two methods must keep identical layout or
                // clicks will miss the drawn images.
                int currentX = cell.X + cell.Width / 2 - data.Images.Length * 8;

                foreach (Image img in data.Images)
                {
                    Rectangle rect = new Rectangle(currentX, cell.Top + ((cell.Height - img.Height) / 2), img.Width, img.Height);
                    g.DrawImage(img, rect);
                    currentX += img.Width;
                }
            }

            // Separator lines are drawn even without diff data, so empty cells still show column
            // borders.
            g.DrawLine(Pens.Gray, cell.Left, cell.Top, cell.Left, cell.Bottom);
            // Right - 1 keeps the line inside the cell, because Rectangle.Right is exclusive.
            g.DrawLine(Pens.Gray, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom);
        }

        /// <summary>Gets the editable area of the cell.</summary>
        /// <param name="node">The node (may not be null).</param>
        /// <param name="nColumnIndex">The column index.</param>
        /// <param name="g">The <see cref="Graphics"/> object (may not be null).</param>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return node.GetBounds(nColumnIndex, CellBoundsPortion.CENTER);
        }

        /// <summary>Gets the preferred width of the cell.</summary>
        /// <param name="node">The node (may not be null).</param>
        /// <param name="nColumnIndex">The column index.</param>
        /// <param name="g">The <see cref="Graphics"/> object (may not be null).</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> or <paramref name="g"/> is null.</exception>
        /// <exception cref="ArgumentException">The node is not associated with a view.</exception>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            TreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            ProjectDiffViewNodeDiffData data = node.CellValues[nColumnIndex] as ProjectDiffViewNodeDiffData;
            // 16 pixels per image, matching the width assumed in the centring arithmetic above.
            return data != null ? 16 * data.Images.Length : 0;
        }

        /// <summary>Gets the string representation of the cell’s content.</summary>
        /// <param name="node">The node (may not be null).</param>
        /// <param name="nColumnIndex">The column index.</param>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            // The column has no text form, so text-based copy or search finds nothing here.
            return string.Empty;
        }

        #endregion Implementation of ITreeTableViewRenderer
    }
}
