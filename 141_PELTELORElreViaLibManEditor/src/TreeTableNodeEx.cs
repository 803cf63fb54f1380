/*
 * Extension that yields, in index order, the children of a tree table node that are of type T. It
 * runs only when enumerated, and the child count is read once at that start.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	public static class TreeTableNodeEx
	{
		public static IEnumerable<T> GetChildrenOfType<T>(this ITreeTableNode node)
		{
			int childCount = node.ChildCount;
			int i = 0;
			while (i < childCount)
			{
				ITreeTableNode child = node.GetChild(i);
				bool flag = child is T;
				if (flag)
				{
					yield return (T)((object)child);
				}
				i++;
			}
			yield break;
		}
	}
}
