// Stand-in of the host (IDE core) type VirtualTreeTableModel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A tree table model whose root rows are set as a whole (<see cref="SetRootNodes"/>); the nodes give their
    /// children themselves. The view is told once per change.
    /// </summary>
    public class VirtualTreeTableModel : ITreeTableModel
    {
        readonly List<TreeTableColumn> _columns = new List<TreeTableColumn>();
        readonly RootNode _sentinel = new RootNode();

        public event TreeTableModelEventHandler Changed;

        public event TreeTableModelEventHandler Inserted;

        public event TreeTableModelEventHandler Removed;

        /// <summary>The invisible node whose children are the root rows.</summary>
        public ITreeTableNode Sentinel
        {
            get { return _sentinel; }
        }

        public int ColumnCount
        {
            get { return _columns.Count; }
        }

        public TreeTableColumn GetColumn(int nColumnIndex)
        {
            return _columns[nColumnIndex];
        }

        /// <summary>The header text of the column.</summary>
        public string GetColumnName(int nColumnIndex)
        {
            return _columns[nColumnIndex].Text;
        }

        public void AddColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            _columns.Add(new TreeTableColumn(stText, alignment, renderer, editor, bResizable));
            RaiseStructureChanged();
        }

        /// <summary>Inserts a column before the one at the index (at the end for the column count).</summary>
        public void InsertColumn(int nIndex, string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            _columns.Insert(nIndex, new TreeTableColumn(stText, alignment, renderer, editor, bResizable));
            RaiseStructureChanged();
        }

        public void RemoveColumn(int nIndex)
        {
            _columns.RemoveAt(nIndex);
            RaiseStructureChanged();
        }

        /// <summary>Makes the nodes the root rows (null: none).</summary>
        public void SetRootNodes(ITreeTableNode[] nodes)
        {
            if (_sentinel.Children.Count > 0)
            {
                _sentinel.Children.Clear();
                Removed?.Invoke(this, new TreeTableModelEventArgs(_sentinel, -1, null));
            }
            if (nodes != null && nodes.Length > 0)
            {
                _sentinel.Children.AddRange(nodes);
                RaiseStructureChanged();
            }
        }

        /// <summary>
        /// Sorts the nodes below the node (the root rows when null; when recursive, those below each of them too) with
        /// the comparer (null: the nodes compare themselves, IComparable). Nodes that compare equal keep their order.
        /// </summary>
        public void Sort(ITreeTableNode node, bool bRecursive, IComparer comparer)
        {
            if (node == null)
                node = _sentinel;
            if (comparer == null)
                comparer = Comparer.Default;
            SortChildren(node, bRecursive, comparer);
            RaiseStructureChanged();
        }

        static void SortChildren(ITreeTableNode node, bool bRecursive, IComparer comparer)
        {
            int nCount = node.ChildCount;
            // a stable insertion sort, by swapping neighbours
            for (int i = 1; i < nCount; i++)
                for (int j = i; j > 0 && comparer.Compare(node.GetChild(j - 1), node.GetChild(j)) > 0; j--)
                    node.SwapChildren(j - 1, j);
            if (bRecursive)
                for (int i = 0; i < nCount; i++)
                    SortChildren(node.GetChild(i), true, comparer);
        }

        public void RaiseChanged(TreeTableModelEventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        public void RaiseInserted(TreeTableModelEventArgs e)
        {
            Inserted?.Invoke(this, e);
        }

        public void RaiseRemoved(TreeTableModelEventArgs e)
        {
            Removed?.Invoke(this, e);
        }

        /// <summary>The rows changed as a whole: the view shows them anew.</summary>
        void RaiseStructureChanged()
        {
            RaiseInserted(new TreeTableModelEventArgs(_sentinel, -1, null));
        }

        class RootNode : ITreeTableNode
        {
            internal readonly List<ITreeTableNode> Children = new List<ITreeTableNode>();

            public ITreeTableNode Parent
            {
                get { return null; }
            }

            public bool HasChildren
            {
                get { return Children.Count > 0; }
            }

            public int ChildCount
            {
                get { return Children.Count; }
            }

            public ITreeTableNode GetChild(int nIndex)
            {
                return Children[nIndex];
            }

            public int GetIndex(ITreeTableNode node)
            {
                return Children.IndexOf(node);
            }

            public void SwapChildren(int nIndex1, int nIndex2)
            {
                ITreeTableNode node = Children[nIndex1];
                Children[nIndex1] = Children[nIndex2];
                Children[nIndex2] = node;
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
