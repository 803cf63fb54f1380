/*
 * Label renderer for repository rows that shows internal repositories in italics and leaves every
 * other row to the base style.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class RepositoryTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private RepositoryModel _model;

		public RepositoryTreeTableViewRenderer(RepositoryModel model, bool bPathEllipses) : base(bPathEllipses)
		{
			if (model == null)
			{
				throw new System.ArgumentNullException("model");
			}

			_model = model;
		}
		protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			if (node.View == null)
			{
				// Only a node attached to a view can be mapped back to its model node.
				throw new InvalidOperationException("The specified node is not associated with a view.");
			}

			RepositoryNode repositoryNode = node.View.GetModelNode(node) as RepositoryNode;

			if (repositoryNode != null && repositoryNode.Repository.Internal)
			{
				return System.Drawing.FontStyle.Italic;
			}

			return base.GetFontStyle (node, nColumnIndex);
		}
	}
}
