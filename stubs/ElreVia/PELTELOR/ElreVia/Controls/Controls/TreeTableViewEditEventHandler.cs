// Stand-in of the host (IDE core), type TreeTableViewEditEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Handles an event about an edited cell of a tree table view.</summary>
    public delegate void TreeTableViewEditEventHandler(object sender, TreeTableViewEditEventArgs e);
}
