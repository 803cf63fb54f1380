// Stand-in of the host (IDE core) type TreeTableViewNodeCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The rows of a tree table view below one row (or the root rows); a read-only list to callers.</summary>
    public class TreeTableViewNodeCollection : IEnumerable<TreeTableViewNode>, IList
    {
        readonly List<TreeTableViewNode> _nodes = new List<TreeTableViewNode>();

        internal TreeTableViewNodeCollection()
        {
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        public TreeTableViewNode this[int nIndex]
        {
            get { return _nodes[nIndex]; }
        }

        /// <summary>The position of the row in this collection (-1: not in it); 218 calls it.</summary>
        public int IndexOf(TreeTableViewNode node)
        {
            return _nodes.IndexOf(node);
        }

        internal void Add(TreeTableViewNode node)
        {
            _nodes.Add(node);
        }

        internal void Clear()
        {
            _nodes.Clear();
        }

        /// <summary>Takes the row (and the rows below it) out of the view; the model keeps its node.</summary>
        public void Remove(TreeTableViewNode node)
        {
            if (node != null && _nodes.Remove(node))
                node.View?.RemoveRows(node);
        }

        public IEnumerator<TreeTableViewNode> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region IList (read-only)

        bool IList.IsFixedSize
        {
            get { return true; }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        object IList.this[int nIndex]
        {
            get { return _nodes[nIndex]; }
            set { throw new System.NotSupportedException(); }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)_nodes).SyncRoot; }
        }

        int IList.Add(object value)
        {
            throw new System.NotSupportedException();
        }

        void IList.Clear()
        {
            throw new System.NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            return ((IList)_nodes).Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)_nodes).IndexOf(value);
        }

        void IList.Insert(int nIndex, object value)
        {
            throw new System.NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new System.NotSupportedException();
        }

        void IList.RemoveAt(int nIndex)
        {
            throw new System.NotSupportedException();
        }

        public void CopyTo(TreeTableViewNode[] array, int nIndex)
        {
            _nodes.CopyTo(array, nIndex);
        }

        void ICollection.CopyTo(System.Array array, int nIndex)
        {
            ((ICollection)_nodes).CopyTo(array, nIndex);
        }

        #endregion
    }
}
