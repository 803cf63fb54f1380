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

        /// <summary>The row and column of the cell, with the value the edit gave.</summary>
        public TreeTableViewEditEventArgs(TreeTableViewNode node, int nColumnIndex, object value)
            : this(node, nColumnIndex)
        {
            Value = value;
        }

        public int ColumnIndex { get; }

        /// <summary>The value the edit gave (null when the event carries none).</summary>
        public object Value { get; set; }
    }
}
