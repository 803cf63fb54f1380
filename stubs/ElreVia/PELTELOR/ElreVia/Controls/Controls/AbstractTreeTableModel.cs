// Stand-in of the host (IDE core) type AbstractTreeTableModel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Base of the parts' tree table models: they fill the underlying model with columns and rows.</summary>
    public abstract class AbstractTreeTableModel : ITreeTableModel
    {
        readonly DefaultTreeTableModel _underlyingModel = new DefaultTreeTableModel();

        protected AbstractTreeTableModel()
        {
        }

        public TreeTableModel UnderlyingModel
        {
            get { return _underlyingModel; }
        }

        /// <summary>The model that holds the columns and the root nodes.</summary>
        public DefaultTreeTableModel GetUnderlyingModel()
        {
            return _underlyingModel;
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

        /// <summary>The header text of the column.</summary>
        public string GetColumnName(int nColumnIndex)
        {
            return _underlyingModel.GetColumn(nColumnIndex).Text;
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

        public virtual void RaiseChanged(TreeTableModelEventArgs e)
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

        /// <summary>Sorts the nodes below the node (the root nodes when null; when recursive, those below each of them too) with the comparer, by swapping them.</summary>
        public void Sort(ITreeTableNode node, bool bRecursive, System.Collections.IComparer comparer)
        {
            if (node == null)
                node = Sentinel;
            if (comparer == null)
                throw new System.ArgumentNullException("comparer");
            int nCount = node.ChildCount;
            for (int i = 0; i < nCount - 1; i++)
            {
                int nMin = i;
                for (int j = i + 1; j < nCount; j++)
                    if (comparer.Compare(node.GetChild(j), node.GetChild(nMin)) < 0)
                        nMin = j;
                if (nMin != i)
                    node.SwapChildren(i, nMin);
            }
            if (bRecursive)
                for (int i = 0; i < nCount; i++)
                    Sort(node.GetChild(i), true, comparer);
            RaiseStructureChanged(new TreeTableModelEventArgs(node, -1, null));
        }

        /// <summary>The node's subtree changed (nodes added and removed below it).</summary>
        public void RaiseStructureChanged(TreeTableModelEventArgs e)
        {
            _underlyingModel.RaiseStructureChanged(e);
        }
    }
}
