// Stand-in of the host (IDE core): members of the tree-table view types that part 091's list editor reads, as extension members (a plain replacement; not the real host).
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public static class TreeTableViewExtensions
    {
        extension(TreeTableViewNode node)
        {
            /// <summary>Whether the row is shown (all its parents are expanded).</summary>
            public bool Visible
            {
                get { return node.Displayed; }
            }
        }

        extension(TreeTableViewDragEventArgs e)
        {
            /// <summary>The mouse buttons held while the row is dragged.</summary>
            public MouseButtons Button
            {
                get { return Control.MouseButtons; }
            }
        }

        extension(ITreeTableModel model)
        {
            /// <summary>Orders the children of the node by the comparer (recursively when asked), where the model's nodes can be reordered.</summary>
            public void Sort(ITreeTableNode node, bool recursive, IComparer comparer)
            {
                if (node == null)
                    return;
                int count = node.ChildCount;
                // a plain insertion sort by swapping, the only reordering a tree-table node offers
                for (int i = 1; i < count; i++)
                    for (int j = i; j > 0 && comparer.Compare(node.GetChild(j - 1), node.GetChild(j)) > 0; j--)
                        node.SwapChildren(j - 1, j);
                if (recursive)
                    for (int i = 0; i < count; i++)
                        model.Sort(node.GetChild(i), true, comparer);
            }
        }
    }
}
