// Stand-in of the host (IDE core) type TreeTableViewDragEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Handles the start of a row drag in a tree table view.</summary>
    public delegate void TreeTableViewDragEventHandler(object sender, TreeTableViewDragEventArgs e);
}
