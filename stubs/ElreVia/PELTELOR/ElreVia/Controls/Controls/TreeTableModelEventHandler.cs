// Stand-in of the host (IDE core) type TreeTableModelEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Handles a change of a tree table model.</summary>
    public delegate void TreeTableModelEventHandler(object sender, TreeTableModelEventArgs e);
}
