// Stand-in of the host (IDE core) type ITreeTableModel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>What a tree table view shows: its columns and, below the sentinel, its rows; it tells the view of changes.</summary>
    public interface ITreeTableModel
    {
        /// <summary>The invisible node whose children are the root rows.</summary>
        ITreeTableNode Sentinel { get; }

        int ColumnCount { get; }

        TreeTableColumn GetColumn(int nColumnIndex);

        /// <summary>The values of a row changed.</summary>
        event TreeTableModelEventHandler Changed;

        /// <summary>A row was added.</summary>
        event TreeTableModelEventHandler Inserted;

        /// <summary>A row was taken away.</summary>
        event TreeTableModelEventHandler Removed;

        void RaiseChanged(TreeTableModelEventArgs e);

        void RaiseInserted(TreeTableModelEventArgs e);

        void RaiseRemoved(TreeTableModelEventArgs e);
    }
}
