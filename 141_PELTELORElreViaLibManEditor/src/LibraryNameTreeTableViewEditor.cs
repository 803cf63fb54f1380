/*
 * Editor for the library name column that refuses every edit: BeginEdit returns no control,
 * AcceptEdit returns no value, and one-click editing is off. Its only instance is shared through
 * Singleton.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	class LibraryNameTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly LibraryNameTreeTableViewEditor Singleton = new LibraryNameTreeTableViewEditor();

		private LibraryNameTreeTableViewEditor()
		{
		}
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return null;
		}
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			return null;
		}
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
