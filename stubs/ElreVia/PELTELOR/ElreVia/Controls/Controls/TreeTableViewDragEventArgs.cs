// Stand-in of the host (IDE core) type TreeTableViewDragEventArgs: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A row of a tree table view begins to be dragged.</summary>
    public class TreeTableViewDragEventArgs : System.EventArgs
    {
        public TreeTableViewDragEventArgs(TreeTableViewNode node)
        {
            Node = node;
        }

        /// <summary>The row dragged.</summary>
        public TreeTableViewNode Node { get; }
    }
}
