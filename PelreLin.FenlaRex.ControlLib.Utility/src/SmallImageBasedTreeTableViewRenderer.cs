// Missing vendor code (PelreLin.FenlaRex.ControlLib.Utility), written for this build and compiled into 029: a tree table renderer
// that shows a cell's value as a small picture.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.ControlLib.Utility
{
    /// <summary>
    /// Draws the picture that stands for a cell's value (<see cref="GetImageByValue"/>), centred in the cell at the system's small
    /// icon size; a value that is not valid (<see cref="IsValidValue"/>) draws nothing but the background.
    /// </summary>
    public abstract class SmallImageBasedTreeTableViewRenderer : ITreeTableViewRenderer2
    {
        /// <summary>The picture for the value; null for none.</summary>
        protected abstract Image GetImageByValue(object value);

        /// <summary>Whether the value has a picture to show.</summary>
        protected virtual bool IsValidValue(object value)
        {
            return value != null;
        }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
            using (Brush back = new SolidBrush(node.View != null ? node.View.BackColor : SystemColors.Window))
                g.FillRectangle(back, bounds);
            object value = nColumnIndex < node.CellValues.Count ? node.CellValues[nColumnIndex] : null;
            if (!IsValidValue(value))
                return;
            Image image = GetImageByValue(value);
            if (image == null)
                return;
            Size size = SystemInformation.SmallIconSize;
            var target = new Rectangle(bounds.Left + Math.Max(0, (bounds.Width - size.Width) / 2), bounds.Top + Math.Max(0, (bounds.Height - size.Height) / 2),
                Math.Min(size.Width, bounds.Width), Math.Min(size.Height, bounds.Height));
            g.DrawImage(image, target);
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return SystemInformation.SmallIconSize.Width;
        }

        /// <summary>The text of the cell (its tool tip): the value's text.</summary>
        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            object value = node == null || nColumnIndex >= node.CellValues.Count ? null : node.CellValues[nColumnIndex];
            return value == null ? string.Empty : value.ToString();
        }

        public virtual bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
