/*
 * Draws the namespace column as a plain label whose text colour comes from
 * Common.GetForeColorBrush, the same source the effective-version renderer uses.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	class LibraryNamespaceTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public LibraryNamespaceTreeTableViewRenderer(LibraryTreeModel model) : base(false)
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
		private LibraryTreeModel _model;
	}
}
