// Stand-in of the host (IDE core), type TreeTableViewEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Handles an event about a row of a tree table view.</summary>
    public delegate void TreeTableViewEventHandler(object sender, TreeTableViewEventArgs e);
}
