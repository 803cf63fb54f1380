// Stand-in of the host (IDE core) type NodeIndexCellData: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A cell of a tree table: its row's node and its column index (e.g. the tag of a cell editor's button).</summary>
    public class NodeIndexCellData
    {
        public NodeIndexCellData(TreeTableViewNode node, int nColumnIndex)
        {
            Node = node;
            ColumnIndex = nColumnIndex;
        }

        public TreeTableViewNode Node { get; }

        public int ColumnIndex { get; }
    }
}
