/*
 * Draws the effective-version column as a label coloured by Common.GetForeColorBrush. When the
 * row's LibraryTreeNode has tooltip text for the column, it also adds an info icon in an 18-pixel
 * slot at the right edge. GetPreferredWidth reserves 20 extra pixels under the same NeedsTooltip
 * test, so the width estimate and the drawing agree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	class LibraryEffectiveVersionTreeTableViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer2
	{
		public LibraryEffectiveVersionTreeTableViewRenderer(LibraryTreeModel model) : base(false)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			_model = model;
		}
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			return Common.GetForeColorBrush(node);
		}
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetPreferredWidth(node, nColumnIndex, g) + (NeedsTooltip(node, nColumnIndex) ? 20 : 0);
		}
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			base.DrawCell(node, nColumnIndex, g);
			if(NeedsTooltip(node, nColumnIndex))
			{
				var boundsToDrawUnscaled = node.Bounds;
				boundsToDrawUnscaled.X = boundsToDrawUnscaled.Right - 18;
				boundsToDrawUnscaled.Width = 18;
				// When the icon is shorter than the slot it is centered vertically; for example, a
				// height of 24 and an icon of 16 give an offset of 4. Otherwise it is drawn at the
				// top of the slot.
				if( Strings.Info.Height < boundsToDrawUnscaled.Height)
				{
					var height = ((boundsToDrawUnscaled.Height - Strings.Info.Height)/2);
					boundsToDrawUnscaled.Y += height;
					g.DrawImageUnscaled(Strings.Info, boundsToDrawUnscaled);
				}
				else
				{
					g.DrawImageUnscaled(Strings.Info, boundsToDrawUnscaled);
				}
			}
		}
		/// <summary>
		/// Only LibraryTreeNode model nodes supply tooltip text. Any other node type, or null text,
		/// means no icon and no extra width.
		/// </summary>
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			LibraryTreeNode libnode = node.View.GetModelNode(node) as LibraryTreeNode;
            return libnode != null && libnode.GetToolTipText(nColumnIndex) != null;
        }

		private LibraryTreeModel _model;
	}
}
