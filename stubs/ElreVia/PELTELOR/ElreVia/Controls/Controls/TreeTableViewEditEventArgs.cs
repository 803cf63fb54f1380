// Stand-in of the host (IDE core), type TreeTableViewEditEventArgs: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Event data naming the row and column of an edited cell.</summary>
    public class TreeTableViewEditEventArgs : TreeTableViewEventArgs
    {
        public TreeTableViewEditEventArgs(TreeTableViewNode node, int nColumnIndex)
            : base(node)
        {
            ColumnIndex = nColumnIndex;
        }

        public int ColumnIndex { get; }
    }
}
