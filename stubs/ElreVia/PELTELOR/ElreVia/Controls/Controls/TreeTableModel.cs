// Stand-in of the host (IDE core) type TreeTableModel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The columns and root rows of a tree table.</summary>
    public class TreeTableModel : ITreeTableModel
    {
        // The host keeps its columns in a list of view columns (the scan dialog's extension reads it by name).
        internal readonly PELTELOR.ElreVia.Utilities.LList<TreeTableViewColumn> _columns = new PELTELOR.ElreVia.Utilities.LList<TreeTableViewColumn>();
        readonly List<ITreeTableNode> _rootNodes = new List<ITreeTableNode>();
        SentinelNode _sentinel;

        public event TreeTableModelEventHandler Changed;

        public event TreeTableModelEventHandler Inserted;

        public event TreeTableModelEventHandler Removed;

        /// <summary>The invisible node whose children are the root rows.</summary>
        public ITreeTableNode Sentinel
        {
            get { return _sentinel ?? (_sentinel = new SentinelNode(_rootNodes)); }
        }

        public int ColumnCount
        {
            get { return _columns.Count; }
        }

        public TreeTableColumn GetColumn(int nColumnIndex)
        {
            return (TreeTableColumn)_columns[nColumnIndex];
        }

        public void AddColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            _columns.Add(new TreeTableColumn(stText, alignment, renderer, editor, bResizable));
        }

        /// <summary>Adds a column that is not resizable.</summary>
        public void AddColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor)
        {
            AddColumn(stText, alignment, renderer, editor, false);
        }

        /// <summary>Inserts a column before the one at the index (at the end for the column count).</summary>
        public void InsertColumn(int nIndex, string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            _columns.Insert(nIndex, new TreeTableColumn(stText, alignment, renderer, editor, bResizable));
            RaiseStructureChanged(new TreeTableModelEventArgs(Sentinel, -1, null));
        }

        public void RemoveColumn(int nIndex)
        {
            _columns.RemoveAt(nIndex);
            RaiseStructureChanged(new TreeTableModelEventArgs(Sentinel, -1, null));
        }

        /// <summary>Removes the root row; a node that is no root row is ignored.</summary>
        public void RemoveRootNode(ITreeTableNode node)
        {
            int nIndex = _rootNodes.IndexOf(node);
            if (nIndex >= 0)
                RemoveRootNode(nIndex);
        }

        /// <summary>Sorts the nodes below the node (the root rows when null; when recursive, those below each of them too) with the comparer, by swapping them.</summary>
        public void Sort(ITreeTableNode node, bool bRecursive, System.Collections.IComparer comparer)
        {
            if (node == null)
                node = Sentinel;
            if (comparer == null)
                throw new ArgumentNullException("comparer");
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

        public void RemoveRootNode(int nIndex)
        {
            ITreeTableNode node = _rootNodes[nIndex];
            _rootNodes.RemoveAt(nIndex);
            RaiseRemoved(new TreeTableModelEventArgs(Sentinel, nIndex, node));
        }

        public void AddRootNode(ITreeTableNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            _rootNodes.Add(node);
            RaiseInserted(new TreeTableModelEventArgs(Sentinel, _rootNodes.Count - 1, node));
        }

        public void InsertRootNode(int nIndex, ITreeTableNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            _rootNodes.Insert(nIndex, node);
            RaiseInserted(new TreeTableModelEventArgs(Sentinel, nIndex, node));
        }

        public void ClearRootNodes()
        {
            for (int i = _rootNodes.Count - 1; i >= 0; i--)
            {
                ITreeTableNode node = _rootNodes[i];
                _rootNodes.RemoveAt(i);
                RaiseRemoved(new TreeTableModelEventArgs(Sentinel, i, node));
            }
        }

        public void RaiseChanged(TreeTableModelEventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        public void RaiseInserted(TreeTableModelEventArgs e)
        {
            Inserted?.Invoke(this, e);
        }

        /// <summary>
        /// The node's subtree changed. The stand-in view rebuilds its rows on every insertion, so
        /// this is told to it as one.
        /// </summary>
        public void RaiseStructureChanged(TreeTableModelEventArgs e)
        {
            RaiseInserted(e);
        }

        public void RaiseRemoved(TreeTableModelEventArgs e)
        {
            Removed?.Invoke(this, e);
        }

        /// <summary>The parent of the root rows as the model's callers see it; the rows themselves may answer null as their parent.</summary>
        class SentinelNode : ITreeTableNode
        {
            readonly List<ITreeTableNode> _children;

            internal SentinelNode(List<ITreeTableNode> children)
            {
                _children = children;
            }

            public ITreeTableNode Parent
            {
                get { return null; }
            }

            public bool HasChildren
            {
                get { return _children.Count > 0; }
            }

            public int ChildCount
            {
                get { return _children.Count; }
            }

            public ITreeTableNode GetChild(int nIndex)
            {
                return _children[nIndex];
            }

            public int GetIndex(ITreeTableNode node)
            {
                return _children.IndexOf(node);
            }

            public void SwapChildren(int nIndex1, int nIndex2)
            {
                ITreeTableNode node = _children[nIndex1];
                _children[nIndex1] = _children[nIndex2];
                _children[nIndex2] = node;
            }

            public object GetValue(int nColumnIndex)
            {
                return null;
            }

            public void SetValue(int nColumnIndex, object value)
            {
            }

            public bool IsEditable(int nColumnIndex)
            {
                return false;
            }
        }
    }
}
