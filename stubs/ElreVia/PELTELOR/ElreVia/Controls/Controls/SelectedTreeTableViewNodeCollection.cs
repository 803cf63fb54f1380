// Stand-in of the host (IDE core) type SelectedTreeTableViewNodeCollection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The selected rows of a tree table view, in the order they were selected.</summary>
    public class SelectedTreeTableViewNodeCollection : TreeTableViewNodeCollection
    {
        internal SelectedTreeTableViewNodeCollection()
        {
        }
    }
}
