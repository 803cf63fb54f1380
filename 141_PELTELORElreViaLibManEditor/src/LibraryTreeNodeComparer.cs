/*
 * Orders library tree nodes by node text, ignoring case. Both arguments must be LibraryTreeNode
 * instances, and a null text sorts before any other text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
	class LibraryTreeNodeComparer : IComparer
	{
		private LibraryTreeNodeComparer() { }

		public int Compare(object x, object y)
		{
			var xnode = (LibraryTreeNode)x;
			var ynode = (LibraryTreeNode)y;
			var xInfo = xnode.GetNodeData().Info;
			var yInfo = ynode.GetNodeData().Info;
			return String.Compare(xInfo.NodeText, yInfo.NodeText, true);
		}
		public static LibraryTreeNodeComparer Instance = new LibraryTreeNodeComparer();
	}
}
