// Stand-in of the host (IDE core) type AbstractTreeTableModel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Base of the parts' tree table models: they fill the underlying model with columns and rows.</summary>
    public abstract class AbstractTreeTableModel : ITreeTableModel
    {
        readonly TreeTableModel _underlyingModel = new TreeTableModel();

        protected AbstractTreeTableModel()
        {
        }

        public TreeTableModel UnderlyingModel
        {
            get { return _underlyingModel; }
        }

        public ITreeTableNode Sentinel
        {
            get { return _underlyingModel.Sentinel; }
        }

        public int ColumnCount
        {
            get { return _underlyingModel.ColumnCount; }
        }

        public TreeTableColumn GetColumn(int nColumnIndex)
        {
            return _underlyingModel.GetColumn(nColumnIndex);
        }

        public event TreeTableModelEventHandler Changed
        {
            add { _underlyingModel.Changed += value; }
            remove { _underlyingModel.Changed -= value; }
        }

        public event TreeTableModelEventHandler Inserted
        {
            add { _underlyingModel.Inserted += value; }
            remove { _underlyingModel.Inserted -= value; }
        }

        public event TreeTableModelEventHandler Removed
        {
            add { _underlyingModel.Removed += value; }
            remove { _underlyingModel.Removed -= value; }
        }

        public void RaiseChanged(TreeTableModelEventArgs e)
        {
            _underlyingModel.RaiseChanged(e);
        }

        public void RaiseInserted(TreeTableModelEventArgs e)
        {
            _underlyingModel.RaiseInserted(e);
        }

        public void RaiseRemoved(TreeTableModelEventArgs e)
        {
            _underlyingModel.RaiseRemoved(e);
        }
    }
}
