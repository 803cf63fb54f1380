// Missing code of part 141 (library manager editor), written for this build: the table of the placeholder dialog.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    /// <summary>The placeholders (one row each): name, library it is redirected or resolved to, how it is resolved.</summary>
    public class PlaceholderModel2 : AbstractTreeTableModel
    {
        public PlaceholderModel2()
        {
            UnderlyingModel.AddColumn(Strings.ColumnPlaceholder, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
            UnderlyingModel.AddColumn(Strings.ColumnRedirection, HorizontalAlignment.Left, PlaceholderNode2Renderer.Singleton, null, true);
            UnderlyingModel.AddColumn(Strings.ColumnResolutionInfo, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
        }

        internal void AddNode(PlaceholderNode2 node)
        {
            UnderlyingModel.AddRootNode(node);
        }

        internal IEnumerable<PlaceholderNode2> Nodes
        {
            get
            {
                for (int i = 0; i < Sentinel.ChildCount; i++)
                    yield return (PlaceholderNode2)Sentinel.GetChild(i);
            }
        }
    }
}
