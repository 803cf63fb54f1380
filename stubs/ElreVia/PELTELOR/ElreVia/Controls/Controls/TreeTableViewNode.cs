// Stand-in of the host (IDE core) type TreeTableViewNode: a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A row of a tree table view: the cell values read from its model node, and the rows below it.</summary>
    public class TreeTableViewNode
    {
        readonly TreeTableViewNodeCollection _nodes = new TreeTableViewNodeCollection();
        ReadOnlyCollection<object> _cellValues;

        internal TreeTableViewNode(TreeTableView view, TreeTableViewNode parent, ITreeTableNode modelNode)
        {
            View = view;
            Parent = parent;
            ModelNode = modelNode;
            ReadCellValues();
        }

        /// <summary>The view that shows the row; null once the view shows another model.</summary>
        public TreeTableView View { get; internal set; }

        /// <summary>The row above, or null for a root row.</summary>
        public TreeTableViewNode Parent { get; }

        /// <summary>Whether the row is selected in its view.</summary>
        public bool Selected
        {
            get { return View != null && View.IsSelected(this); }
            set { View?.SetSelected(this, value); }
        }

        /// <summary>Whether the row has the focus of its view.</summary>
        public bool Focused
        {
            get { return View != null && View.FocusedNode == this; }
        }

        public TreeTableViewNodeCollection Nodes
        {
            get { return _nodes; }
        }

        /// <summary>The number of rows below this one (only its children, or all rows below it).</summary>
        public int GetNodeCount(bool bIncludeSubTrees)
        {
            int nCount = _nodes.Count;
            if (bIncludeSubTrees)
                foreach (TreeTableViewNode node in _nodes)
                    nCount += node.GetNodeCount(true);
            return nCount;
        }

        /// <summary>Whether the row's children are shown as expanded.</summary>
        public bool Expanded { get; set; }

        /// <summary>Whether the row is shown in a view (the stand-in shows every row of its view).</summary>
        public bool Displayed
        {
            get { return View != null; }
        }

        /// <summary>The next row shown in the view; null after the last.</summary>
        public TreeTableViewNode NextVisibleNode
        {
            get { return View?.GetNextRow(this); }
        }

        public TreeTableViewNode PrevVisibleNode
        {
            get { return View?.GetPrevRow(this); }
        }

        /// <summary>The next row below the same parent (or the next root row); null for the last.</summary>
        public TreeTableViewNode NextNode
        {
            get { return Sibling(+1); }
        }

        /// <summary>The previous row below the same parent (or the previous root row); null for the first.</summary>
        public TreeTableViewNode PrevNode
        {
            get { return Sibling(-1); }
        }

        TreeTableViewNode Sibling(int nStep)
        {
            IList siblings = Parent != null ? (IList)Parent.Nodes : View != null ? (IList)View.Nodes : null;
            if (siblings == null)
                return null;
            int nIndex = siblings.IndexOf(this);
            if (nIndex < 0 || nIndex + nStep < 0 || nIndex + nStep >= siblings.Count)
                return null;
            return (TreeTableViewNode)siblings[nIndex + nStep];
        }

        public void Expand()
        {
            Expanded = true;
        }

        public void Collapse()
        {
            Expanded = false;
        }

        /// <summary>The position of the row among the rows below its parent (or among the root rows); -1 once it is not shown.</summary>
        /// <summary>Whether an edit of the cell is open.</summary>
        public bool IsEditing(int nColumnIndex)
        {
            return View != null && View.IsEditing(this, nColumnIndex);
        }

        /// <summary>Opens an edit of the cell in its view.</summary>
        public void BeginEdit(int nColumnIndex)
        {
            View?.BeginEdit(this, nColumnIndex);
        }

        /// <summary>Ends an open edit of the cell, accepting its text or cancelling it.</summary>
        public void EndEdit(int nColumnIndex, bool bCancel)
        {
            View?.EndEdit(this, nColumnIndex, bCancel);
        }

        public int Index
        {
            get { return Parent != null ? ((IList)Parent.Nodes).IndexOf(this) : View != null ? ((IList)View.Nodes).IndexOf(this) : -1; }
        }

        /// <summary>The value of each column as the model node gave it when the row was last read.</summary>
        public IList<object> CellValues
        {
            get { return _cellValues; }
        }

        internal ITreeTableNode ModelNode { get; }

        /// <summary>The row as a list item: its text is the text of the first cell.</summary>
        public System.Windows.Forms.ListViewItem Item
        {
            get { return new System.Windows.Forms.ListViewItem(_cellValues != null && _cellValues.Count > 0 ? System.Convert.ToString(_cellValues[0], System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty : string.Empty); }
        }

        /// <summary>Scrolls the cell of the column into view; the stand-in view shows every row, so there is nothing to scroll.</summary>
        public void EnsureVisible(int nColumnIndex)
        {
        }

        /// <summary>Gives the row's cell in the column the focus of its view.</summary>
        /// <summary>Whether this row has the focus; <paramref name="nColumnIndex"/> is then the focused column (else -1).</summary>
        public bool IsFocused(out int nColumnIndex)
        {
            nColumnIndex = -1;
            if (View == null || View.FocusedNode != this)
                return false;
            View.GetFocusedNode(out nColumnIndex);
            return true;
        }

        public void Focus(int nColumnIndex)
        {
            View?.FocusCell(this, nColumnIndex);
        }

        internal void ReadCellValues()
        {
            int nColumns = View?.Model != null ? View.Model.ColumnCount : 0;
            object[] values = new object[nColumns];
            for (int i = 0; i < nColumns; i++)
                values[i] = ModelNode.GetValue(i);
            _cellValues = new ReadOnlyCollection<object>(values);
        }

        /// <summary>The area of the whole row (all columns), in the view's coordinates.</summary>
        public Rectangle Bounds
        {
            get
            {
                if (View == null || View.Model == null)
                    return Rectangle.Empty;
                int nWidth = 0;
                for (int i = 0; i < View.Model.ColumnCount; i++)
                    nWidth += View.Model.GetColumn(i).Width;
                return new Rectangle(0, View.GetRowTop(View.GetRowIndex(this)), nWidth, View.ItemHeight);
            }
        }

        /// <summary>The area of the row's cell in the column, in the view's coordinates (every row is shown, one below the other, as the list shows it).</summary>
        public Rectangle GetBounds(int nColumnIndex, CellBoundsPortion portion)
        {
            if (View == null || View.Model == null)
                return Rectangle.Empty;
            int x = 0;
            for (int i = 0; i < nColumnIndex; i++)
                x += View.Model.GetColumn(i).Width;
            int nHeight = View.ItemHeight;
            // The stand-in draws no separate icon or label: each portion is the whole cell.
            return new Rectangle(x, View.GetRowTop(View.GetRowIndex(this)), View.Model.GetColumn(nColumnIndex).Width, nHeight);
        }
    }
}
