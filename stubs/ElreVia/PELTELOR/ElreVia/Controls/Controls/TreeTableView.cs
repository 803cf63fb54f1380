// Stand-in of the host (IDE core) type TreeTableView: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The control that shows a tree table; between BeginUpdate and EndUpdate it does not lay out or redraw.
    /// It holds a row (<see cref="TreeTableViewNode"/>) for every node of its model and follows the model's changes.
    /// </summary>
    public class TreeTableView : Control
    {
        int _nUpdateDepth;
        ITreeTableModel _model;
        readonly TreeTableViewNodeCollection _nodes = new TreeTableViewNodeCollection();
        readonly Dictionary<ITreeTableNode, TreeTableViewNode> _viewNodes = new Dictionary<ITreeTableNode, TreeTableViewNode>();
        readonly List<TreeTableViewNode> _rows = new List<TreeTableViewNode>();
        readonly List<TreeTableViewNode> _selectedNodes = new List<TreeTableViewNode>();
        readonly InternalListView _listView;
        bool _bImmediateEdit;
        TreeTableViewNode _focusedNode;
        int _nFocusedModelColumnIndex;

        public TreeTableView()
        {
            _listView = new InternalListView(this) { Dock = DockStyle.Fill };
            Controls.Add(_listView);
        }

        #region Settings (kept as set; the stand-in draws plainly)

        public bool AllowColumnReorder { get; set; }

        /// <summary>Whether the rows made anew (the model's structure changed) are selected again when they show a model node that was selected.</summary>
        public bool AutoRestoreSelection { get; set; }
        public BorderStyle BorderStyle { get; set; }
        public bool DoNotShrinkColumnsAutomatically { get; set; }
        public bool ForceFocusOnClick { get; set; }
        public bool GridLines { get; set; }
        public ColumnHeaderStyle HeaderStyle { get; set; }

        /// <summary>Whether the selected rows are shown only while the view has the focus (in the list too).</summary>
        public bool HideSelection
        {
            get { return _listView.HideSelection; }
            set { _listView.HideSelection = value; }
        }

        public bool ImmediateEdit { get { return _bImmediateEdit; } set { _bImmediateEdit = value; } }
        public int Indent { get; set; }
        public bool KeepColumnWidthsAdjusted { get; set; }
        public bool NoSearchStrings { get; set; }
        public bool OnlyWhenFocused { get; set; }
        public bool OpenEditOnDblClk { get; set; }
        public bool ReadOnly { get; set; }
        public bool Scrollable { get; set; }
        public bool ShowLines { get; set; }
        public bool ShowPlusMinus { get; set; }
        public bool ShowRootLines { get; set; }
        public bool ToggleOnDblClk { get; set; }

        /// <summary>Whether more than one row can be selected at a time (in the list too).</summary>
        public bool MultiSelect
        {
            get { return _listView.MultiSelect; }
            set { _listView.MultiSelect = value; }
        }

        #endregion

        /// <summary>Raised when a column header is clicked (written for part 091's list editor).</summary>
        public event ColumnClickEventHandler ColumnClick;

        /// <summary>Raised when another column of the focused row gets the focus.</summary>
        public event System.EventHandler FocusedColumnChanged;

        /// <summary>Raised when a row is activated (double click or Enter).</summary>
        public event System.EventHandler NodeActivate;

        /// <summary>Raised when rows were selected or deselected.</summary>
        public event System.EventHandler SelectionChanged;

        /// <summary>Raised after a row was expanded (the stand-in has no expand button: rows are expanded by code).</summary>
        public event TreeTableViewEventHandler AfterExpand;

        /// <summary>Raised after an edit of a cell was accepted (the value written to the model node).</summary>
        public event TreeTableViewEditEventHandler AfterEditAccepted;

        /// <summary>Raised after an edit of a cell ended with its value accepted.</summary>
        public event TreeTableViewEditEventHandler AfterEdit;

        /// <summary>Raised when an edit of a cell begins, before its edit box opens.</summary>
        public event TreeTableViewEditEventHandler BeforeEdit;

        /// <summary>Raised after an edit of a cell was cancelled (the model node keeps its value).</summary>
        public event TreeTableViewEditEventHandler AfterEditCancelled;

        /// <summary>Raised when a row begins to be dragged (the stand-in starts no drag with the mouse).</summary>
        public event TreeTableViewDragEventHandler NodeDrag;

        TreeTableViewNode _editNode;
        int _nEditColumnIndex = -1;

        /// <summary>
        /// Opens an edit box over the cell with its value as text (a read-only view or cell edits nothing); an edit
        /// already open is accepted first.
        /// </summary>
        internal void BeginEdit(TreeTableViewNode node, int nColumnIndex)
        {
            if (_editNode != null)
                EndEdit(_editNode, _nEditColumnIndex, false);
            if (ReadOnly || node == null || node.View != this || !node.ModelNode.IsEditable(nColumnIndex))
                return;
            BeforeEdit?.Invoke(this, new TreeTableViewEditEventArgs(node, nColumnIndex));
            _editNode = node;
            _nEditColumnIndex = nColumnIndex;
            object value = node.ModelNode.GetValue(nColumnIndex);
            _listView.OpenEdit(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), node.GetBounds(nColumnIndex, CellBoundsPortion.Bounds));
        }

        internal bool IsEditing(TreeTableViewNode node, int nColumnIndex)
        {
            return _editNode != null && _editNode == node && _nEditColumnIndex == nColumnIndex;
        }

        /// <summary>Closes the cell's edit box: accepted, its text becomes the model node's value; cancelled, nothing changes.</summary>
        internal void EndEdit(TreeTableViewNode node, int nColumnIndex, bool bCancel)
        {
            if (!IsEditing(node, nColumnIndex))
                return;
            string stText = _listView.CloseEdit();
            _editNode = null;
            _nEditColumnIndex = -1;
            var args = new TreeTableViewEditEventArgs(node, nColumnIndex, stText);
            if (bCancel)
            {
                AfterEditCancelled?.Invoke(this, args);
                return;
            }
            node.ModelNode.SetValue(nColumnIndex, stText);
            node.ReadCellValues();
            _listView.ShowRows(_rows);
            Invalidate();
            AfterEditAccepted?.Invoke(this, args);
            AfterEdit?.Invoke(this, args);
        }

        /// <summary>How the control scales (kept; the stand-in view does not scale).</summary>
        public AutoScaleMode AutoScaleMode { get; set; }

        /// <summary>Raised when the user changed the width of a column.</summary>
        public event System.EventHandler ColumnWidthChanged;

        /// <summary>Raises <see cref="ColumnWidthChanged"/>.</summary>
        protected virtual void OnColumnWidthChanged(System.EventArgs e)
        {
            ColumnWidthChanged?.Invoke(this, e);
        }

        /// <summary>Makes the cells of the column editable or not (a column is editable when it has an editor and is not switched off here).</summary>
        public void SetColumnEditable(int nColumnIndex, bool bEditable)
        {
            if (_model == null || nColumnIndex < 0 || nColumnIndex >= _model.ColumnCount)
                throw new System.ArgumentOutOfRangeException("nColumnIndex");
            _model.GetColumn(nColumnIndex).Editable = bEditable;
        }

        /// <summary>
        /// The left mouse button pressed at the point (in the view's coordinates): selects the row there and gives its cell
        /// the focus; nothing below the last row.
        /// </summary>
        void HookLButtonDown(System.Drawing.Point point)
        {
            int nColumnIndex;
            TreeTableViewNode node = GetNodeAt(point.X, point.Y, out nColumnIndex);
            if (node == null)
                return;
            // With Ctrl held the list toggles the row's selection itself.
            if ((ModifierKeys & Keys.Control) == 0)
                SetSelected(node, true);
            FocusCell(node, nColumnIndex);
        }

        /// <summary>The columns of the model shown, as view columns.</summary>
        public IList<TreeTableViewColumn> Columns2
        {
            get { return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<TreeTableViewColumn>(Columns)); }
        }

        /// <summary>The editor of the column; null without one (or without a model).</summary>
        public ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
        {
            return _model == null || nColumnIndex < 0 || nColumnIndex >= _model.ColumnCount ? null : _model.GetColumn(nColumnIndex).Editor;
        }

        /// <summary>Sets the editor of the column.</summary>
        public void SetColumnEditor(int nColumnIndex, ITreeTableViewEditor editor)
        {
            if (_model == null || nColumnIndex < 0 || nColumnIndex >= _model.ColumnCount)
                throw new System.ArgumentOutOfRangeException("nColumnIndex");
            _model.GetColumn(nColumnIndex).SetEditor(editor);
        }

        /// <summary>Draws the column's cells with the renderer (nothing without a model or for a column it lacks).</summary>
        public void SetColumnRenderer(int nColumnIndex, ITreeTableViewRenderer renderer)
        {
            if (_model != null && nColumnIndex >= 0 && nColumnIndex < _model.ColumnCount)
                _model.GetColumn(nColumnIndex).Renderer = renderer;
            Invalidate();
        }

        /// <summary>How the view sizes itself when AutoSize is on.</summary>
        public AutoSizeMode AutoSizeMode
        {
            get { return GetAutoSizeMode(); }
            set { SetAutoSizeMode(value); }
        }

        /// <summary>The view scales with its parent (it has no scaling of its own): lays itself out anew.</summary>
        public void PerformAutoScale()
        {
            PerformLayout();
        }

        /// <summary>The renderer of the column; null without one (or without a model).</summary>
        public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
        {
            return _model == null || nColumnIndex < 0 || nColumnIndex >= _model.ColumnCount ? null : _model.GetColumn(nColumnIndex).Renderer;
        }

        /// <summary>Raised when the rows are scrolled (the stand-in shows all rows and does not scroll).</summary>
        public event System.EventHandler Scroll;

        /// <summary>The first row shown; null without rows.</summary>
        public TreeTableViewNode TopNode
        {
            get { return _rows.Count > 0 ? _rows[0] : null; }
            // The stand-in's list shows the rows from the first one on: the node is brought into view.
            set { value?.EnsureVisible(0); }
        }

        /// <summary>The row after the given one in the order shown; null after the last.</summary>
        internal TreeTableViewNode GetNextRow(TreeTableViewNode node)
        {
            int nIndex = _rows.IndexOf(node);
            return nIndex >= 0 && nIndex + 1 < _rows.Count ? _rows[nIndex + 1] : null;
        }

        internal TreeTableViewNode GetPrevRow(TreeTableViewNode node)
        {
            int nIndex = _rows.IndexOf(node);
            return nIndex > 0 ? _rows[nIndex - 1] : null;
        }

        /// <summary>The rows shown: those whose parents are all expanded.</summary>
        List<TreeTableViewNode> VisibleRows
        {
            get
            {
                var rows = new List<TreeTableViewNode>();
                foreach (TreeTableViewNode row in _rows)
                {
                    TreeTableViewNode parent = row.Parent;
                    while (parent != null && parent.Expanded)
                        parent = parent.Parent;
                    if (parent == null)
                        rows.Add(row);
                }
                return rows;
            }
        }

        public int VisibleRowCount
        {
            get { return VisibleRows.Count; }
        }

        /// <summary>The row shown at the index, else null.</summary>
        public TreeTableViewNode GetNodeAtRow(int nRow)
        {
            List<TreeTableViewNode> rows = VisibleRows;
            return nRow >= 0 && nRow < rows.Count ? rows[nRow] : null;
        }

        /// <summary>The number of root rows, with all rows below them when asked for.</summary>
        public int GetNodeCount(bool bIncludeSubTrees)
        {
            return bIncludeSubTrees ? _rows.Count : _nodes.Count;
        }

        public void CollapseAll()
        {
            foreach (TreeTableViewNode row in _rows)
                row.Expanded = false;
            Invalidate();
        }

        /// <summary>The selected rows, in the order they were selected.</summary>
        public SelectedTreeTableViewNodeCollection SelectedNodes
        {
            get
            {
                var nodes = new SelectedTreeTableViewNodeCollection();
                foreach (TreeTableViewNode node in _selectedNodes)
                    nodes.Add(node);
                return nodes;
            }
        }

        /// <summary>Selects or deselects a row; without MultiSelect selecting a row deselects the others.</summary>
        internal void SetSelected(TreeTableViewNode node, bool bSelected)
        {
            if (bSelected == _selectedNodes.Contains(node))
                return;
            if (bSelected)
            {
                if (!MultiSelect)
                    _selectedNodes.Clear();
                _selectedNodes.Add(node);
            }
            else
                _selectedNodes.Remove(node);
            _listView.ShowSelection(_rows);
            Invalidate();
            SelectionChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>A row of the list selected or deselected by the user (a click or the arrow keys): so is the view's row, and a selected row gets the focus.</summary>
        void OnListItemSelectionChanged(int nRow, bool bSelected)
        {
            if (nRow < 0 || nRow >= _rows.Count)
                return;
            SetSelected(_rows[nRow], bSelected);
            if (bSelected)
                FocusCell(_rows[nRow], _nFocusedModelColumnIndex);
        }

        public void DeselectAll()
        {
            if (_selectedNodes.Count == 0)
                return;
            _selectedNodes.Clear();
            _listView.ShowSelection(_rows);
            Invalidate();
            SelectionChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>Gives the cell of the row in the column the focus.</summary>
        internal void FocusCell(TreeTableViewNode node, int nColumnIndex)
        {
            _focusedNode = node;
            bool columnChanged = _nFocusedModelColumnIndex != nColumnIndex;
            _nFocusedModelColumnIndex = nColumnIndex;
            if (columnChanged)
                FocusedColumnChanged?.Invoke(this, System.EventArgs.Empty);
        }

        internal bool IsSelected(TreeTableViewNode node)
        {
            return _selectedNodes.Contains(node);
        }

        /// <summary>Makes the column as wide as its widest cell text (and its header, when <paramref name="bIncludeHeader"/>).</summary>
        public void AdjustColumnWidth(int nColumnIndex, bool bIncludeHeader)
        {
            TreeTableColumn column = Columns[nColumnIndex];
            int nWidth = bIncludeHeader ? TextRenderer.MeasureText(column.Text ?? string.Empty, Font).Width : 0;
            foreach (TreeTableViewNode row in _rows)
                nWidth = System.Math.Max(nWidth, TextRenderer.MeasureText(System.Convert.ToString(row.ModelNode.GetValue(nColumnIndex)), Font).Width);
            column.Width = nWidth + 8;
            Invalidate();
        }

        public void BeginUpdate()
        {
            if (_nUpdateDepth++ == 0)
                SuspendLayout();
        }

        public void EndUpdate()
        {
            if (_nUpdateDepth > 0 && --_nUpdateDepth == 0)
            {
                ResumeLayout();
                Invalidate();
            }
        }

        /// <summary>The model shown; null shows nothing.</summary>
        public ITreeTableModel Model
        {
            get { return _model; }
            set
            {
                if (_model != null)
                {
                    _model.Changed -= OnModelChanged;
                    _model.Inserted -= OnModelInserted;
                    _model.Removed -= OnModelStructureChanged;
                }
                _model = value;
                if (_model != null)
                {
                    _model.Changed += OnModelChanged;
                    _model.Inserted += OnModelInserted;
                    _model.Removed += OnModelStructureChanged;
                }
                BuildNodes();
            }
        }

        /// <summary>The columns of the model shown; none without a model.</summary>
        public IList<TreeTableColumn> Columns
        {
            get
            {
                var columns = new List<TreeTableColumn>();
                for (int i = 0; _model != null && i < _model.ColumnCount; i++)
                    columns.Add(_model.GetColumn(i));
                return columns;
            }
        }

        /// <summary>Makes each column as wide as its header or its widest cell text.</summary>
        public void AdjustColumnWidths()
        {
            IList<TreeTableColumn> columns = Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                int nWidth = TextRenderer.MeasureText(columns[i].Text ?? string.Empty, Font).Width;
                foreach (TreeTableViewNode row in _rows)
                    nWidth = System.Math.Max(nWidth, TextRenderer.MeasureText(System.Convert.ToString(row.ModelNode.GetValue(i)), Font).Width);
                columns[i].Width = nWidth + 8;
            }
            Invalidate();
        }

        /// <summary>Fits the columns to the control: each as wide as its header or widest cell text (the flags are drawing options of the host's view).</summary>
        public void FitToControl(bool bShrinkOnly, bool bLastColumnOnly)
        {
            AdjustColumnWidths();
        }

        /// <summary>As <see cref="FitToControl(bool, bool)"/>; the third flag is a drawing option of the host's view too.</summary>
        public void FitToControl(bool bShrinkOnly, bool bLastColumnOnly, bool bIncludeHeaders)
        {
            AdjustColumnWidths();
        }

        /// <summary>The row at the point (in the view's coordinates: every row is shown, one below the other, below the list's column header); null above the first row or below the last.</summary>
        public TreeTableViewNode GetNodeAt(int x, int y)
        {
            int nRow = y < GetRowTop(0) ? -1 : (y - GetRowTop(0)) / ItemHeight;
            return nRow >= 0 && nRow < _rows.Count ? _rows[nRow] : null;
        }

        /// <summary>The row at the point and the column the point is in (-1 outside the columns).</summary>
        public TreeTableViewNode GetNodeAt(int x, int y, out int nColumnIndex)
        {
            nColumnIndex = -1;
            int nLeft = 0;
            for (int i = 0; _model != null && i < _model.ColumnCount; i++)
            {
                int nWidth = _model.GetColumn(i).Width;
                if (x >= nLeft && x < nLeft + nWidth)
                {
                    nColumnIndex = i;
                    break;
                }
                nLeft += nWidth;
            }
            return GetNodeAt(x, y);
        }

        /// <summary>Empties the view: it lets go of its model and its rows.</summary>
        public void Clear()
        {
            Model = null;
        }

        readonly List<ITreeTableNode> _storedExpandedNodes = new List<ITreeTableNode>();

        /// <summary>Remembers which model nodes are expanded, for <see cref="RestoreExpandedNodes"/>.</summary>
        public void StoreExpandedNodes()
        {
            _storedExpandedNodes.Clear();
            foreach (TreeTableViewNode row in _rows)
                if (row.Expanded)
                    _storedExpandedNodes.Add(row.ModelNode);
        }

        /// <summary>Expands the rows of the model nodes remembered by <see cref="StoreExpandedNodes"/> and collapses the others.</summary>
        public void RestoreExpandedNodes()
        {
            foreach (TreeTableViewNode row in _rows)
                row.Expanded = _storedExpandedNodes.Contains(row.ModelNode);
            Invalidate();
        }

        /// <summary>The images of the rows (the stand-in draws the cells' own icons).</summary>
        public ImageList SmallImageList { get; set; }

        /// <summary>Expands every row.</summary>
        public void ExpandAll()
        {
            foreach (TreeTableViewNode row in _rows)
                row.Expanded = true;
            Invalidate();
        }

        /// <summary>The root rows.</summary>
        public TreeTableViewNodeCollection Nodes
        {
            get { return _nodes; }
        }

        /// <summary>The model node a row of this view shows; null for a row of another view.</summary>
        public ITreeTableNode GetModelNode(TreeTableViewNode node)
        {
            return node != null && node.View == this ? node.ModelNode : null;
        }

        /// <summary>The row that shows the model node; null if the view has none.</summary>
        public TreeTableViewNode GetViewNode(ITreeTableNode node)
        {
            TreeTableViewNode viewNode;
            return node != null && _viewNodes.TryGetValue(node, out viewNode) ? viewNode : null;
        }

        /// <summary>The height of a row as the list shows it.</summary>
        internal int ItemHeight
        {
            get { return _listView.Items.Count > 0 ? _listView.Items[0].Bounds.Height : Font.Height + 2; }
        }

        /// <summary>The top of the row at the index as the list shows it (the list fills the view: the view's coordinates).</summary>
        internal int GetRowTop(int nRow)
        {
            return (_listView.Items.Count > 0 ? _listView.Items[0].Bounds.Top : 0) + nRow * ItemHeight;
        }

        internal int GetRowIndex(TreeTableViewNode node)
        {
            return _rows.IndexOf(node);
        }

        /// <summary>Drops the row and the rows below it (taken out of their collection by the caller).</summary>
        internal void RemoveRows(TreeTableViewNode node)
        {
            foreach (TreeTableViewNode child in node.Nodes)
                RemoveRows(child);
            _rows.Remove(node);
            _viewNodes.Remove(node.ModelNode);
            _selectedNodes.Remove(node);
            if (_focusedNode == node)
                _focusedNode = null;
            node.View = null;
            _listView.ShowRows(_rows);
            Invalidate();
        }

        /// <summary>The row of the focused cell; null when no cell has the focus.</summary>
        public TreeTableViewNode FocusedNode
        {
            get { return _focusedNode; }
            set { _focusedNode = value; }
        }

        /// <summary>The row and (in <paramref name="nColumnIndex"/>) the column of the focused cell; the stand-in focuses the first column of the focused row.</summary>
        public TreeTableViewNode GetFocusedNode(out int nColumnIndex)
        {
            nColumnIndex = _nFocusedModelColumnIndex;
            return _focusedNode;
        }

        /// <summary>
        /// A character typed in the list: with ImmediateEdit a letter or a digit starts editing the focused cell with it
        /// (or goes on with the edit so started). Whether the character was used.
        /// </summary>
        bool HookChar(char c)
        {
            if (!_bImmediateEdit || _focusedNode == null || _nFocusedModelColumnIndex < 0 || !char.IsLetterOrDigit(c))
                return false;
            _listView.TypeImmediate(c);
            return true;
        }

        void BuildNodes()
        {
            foreach (TreeTableViewNode row in _rows)
                row.View = null;
            _rows.Clear();
            var selected = new List<ITreeTableNode>();
            foreach (TreeTableViewNode row in _selectedNodes)
                selected.Add(row.ModelNode);
            // The rows are made anew: the old ones can no longer be selected.
            _selectedNodes.Clear();
            _viewNodes.Clear();
            _focusedNode = null;
            _nodes.Clear();
            _listView.ShowColumns(Columns);
            if (_model != null)
            {
                ITreeTableNode sentinel = _model.Sentinel;
                for (int i = 0; i < sentinel.ChildCount; i++)
                    _nodes.Add(AddRow(null, sentinel.GetChild(i)));
            }
            if (AutoRestoreSelection)
                foreach (ITreeTableNode modelNode in selected)
                    if (GetViewNode(modelNode) != null)
                        _selectedNodes.Add(GetViewNode(modelNode));
            _listView.ShowRows(_rows);
            Invalidate();
            if (_selectedNodes.Count != selected.Count)
                SelectionChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>The text of the row's cell in the list: what the column's renderer shows (its GetStringRepresentation), else the value's.</summary>
        string CellText(TreeTableViewNode row, int nColumnIndex)
        {
            object value = row.CellValues[nColumnIndex];
            ITreeTableViewRenderer renderer = GetColumnRenderer(nColumnIndex);
            System.Reflection.MethodInfo method = renderer?.GetType().GetMethod("GetStringRepresentation", new[] { typeof(TreeTableViewNode), typeof(int) });
            try
            {
                if (method != null)
                    value = method.Invoke(renderer, new object[] { row, nColumnIndex });
            }
            catch (System.Reflection.TargetInvocationException)
            {
            }
            return (System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty).Replace("\r\n", " ").Replace('\n', ' ');
        }

        /// <summary>
        /// Draws the list's cell with its column's renderer where the renderer has a DrawCell (in the cell as the list shows
        /// it: the first column after the row's indentation; the renderer draws at the cell's bounds in the view), a
        /// selected row then tinted with the selection colour; else the list draws the cell's text.
        /// </summary>
        void DrawListCell(DrawListViewSubItemEventArgs e)
        {
            ITreeTableViewRenderer renderer = GetColumnRenderer(e.ColumnIndex);
            if (e.ItemIndex >= _rows.Count || renderer?.GetType().GetMethod("DrawCell", new[] { typeof(TreeTableViewNode), typeof(int), typeof(System.Drawing.Graphics) }) == null)
            {
                e.DrawDefault = true;
                return;
            }
            TreeTableViewNode row = _rows[e.ItemIndex];
            System.Drawing.Rectangle bounds = e.Bounds;
            if (e.ColumnIndex == 0)
                bounds = System.Drawing.Rectangle.FromLTRB(bounds.Left + e.Item.IndentCount * _listView.SmallImageList.ImageSize.Width, bounds.Top, bounds.Right, bounds.Bottom);
            System.Drawing.Rectangle cell = row.GetBounds(e.ColumnIndex, CellBoundsPortion.Bounds);
            e.DrawBackground();
            System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
            e.Graphics.SetClip(bounds);
            e.Graphics.TranslateTransform(bounds.Left - cell.Left, bounds.Top - cell.Top);
            renderer.DrawCell(row, e.ColumnIndex, e.Graphics);
            e.Graphics.Restore(state);
            if ((e.ItemState & ListViewItemStates.Selected) != 0)
                using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(80, System.Drawing.SystemColors.Highlight)))
                    e.Graphics.FillRectangle(brush, e.Bounds);
        }

        /// <summary>How deep the row lies (0 for a root row).</summary>
        static int Depth(TreeTableViewNode row)
        {
            int nDepth = 0;
            for (TreeTableViewNode parent = row.Parent; parent != null; parent = parent.Parent)
                nDepth++;
            return nDepth;
        }

        TreeTableViewNode AddRow(TreeTableViewNode parent, ITreeTableNode modelNode)
        {
            TreeTableViewNode row = new TreeTableViewNode(this, parent, modelNode);
            _rows.Add(row);
            _viewNodes[modelNode] = row;
            for (int i = 0; i < modelNode.ChildCount; i++)
                row.Nodes.Add(AddRow(row, modelNode.GetChild(i)));
            return row;
        }

        void OnModelChanged(object sender, TreeTableModelEventArgs e)
        {
            TreeTableViewNode row = GetViewNode(e.Node);
            if (row != null)
            {
                row.ReadCellValues();
                _listView.ShowRows(_rows);
                Invalidate();
            }
        }

        void OnModelStructureChanged(object sender, TreeTableModelEventArgs e)
        {
            BuildNodes();
        }

        /// <summary>
        /// A node appended below a row: only its rows are added (the other rows, their selection and expansion stay);
        /// any other insertion makes the rows anew.
        /// </summary>
        void OnModelInserted(object sender, TreeTableModelEventArgs e)
        {
            TreeTableViewNode parent = GetViewNode(e.ParentNode);
            if (parent == null || e.Node == null || e.Index != e.ParentNode.ChildCount - 1)
            {
                BuildNodes();
                return;
            }
            TreeTableViewNode last = parent;
            while (last.Nodes.Count > 0)
                last = last.Nodes[last.Nodes.Count - 1];
            int nRow = _rows.IndexOf(last) + 1;
            parent.Nodes.Add(InsertRow(parent, e.Node, ref nRow));
            _listView.ShowRows(_rows);
            Invalidate();
        }

        TreeTableViewNode InsertRow(TreeTableViewNode parent, ITreeTableNode modelNode, ref int nRow)
        {
            TreeTableViewNode row = new TreeTableViewNode(this, parent, modelNode);
            _rows.Insert(nRow++, row);
            _viewNodes[modelNode] = row;
            for (int i = 0; i < modelNode.ChildCount; i++)
                row.Nodes.Add(InsertRow(row, modelNode.GetChild(i), ref nRow));
            return row;
        }

        /// <summary>The list that shows the rows and takes the keyboard input; an immediate edit happens in a text box on it.</summary>
        class InternalListView : ListView
        {
            const int WM_CHAR = 0x102;
            readonly TreeTableView _view;
            Control _editControl;
            bool _bShowing;

            internal InternalListView(TreeTableView view)
            {
                _view = view;
                View = System.Windows.Forms.View.Details;
                MultiSelect = false;
                HideSelection = false;
                FullRowSelect = true;
                // No pictures: the list of images makes room for the rows' indentation (the items' IndentCount).
                SmallImageList = new ImageList { ImageSize = new System.Drawing.Size(12, 1) };
                ItemSelectionChanged += (sender, e) =>
                {
                    if (!_bShowing)
                        _view.OnListItemSelectionChanged(e.ItemIndex, e.IsSelected);
                };
                ColumnWidthChanged += (sender, e) => _view.OnColumnWidthChanged(e);
                ColumnClick += (sender, e) => _view.ColumnClick?.Invoke(_view, e);
                ItemActivate += (sender, e) => _view.NodeActivate?.Invoke(_view, e);
                // The list fills the view and takes its mouse and keys: they are raised as the view's, at the same points
                // (a left button down goes to the view's hook first, as in the host).
                MouseDown += (sender, e) => { if (e.Button == MouseButtons.Left) _view.HookLButtonDown(e.Location); _view.OnMouseDown(e); };
                MouseUp += (sender, e) => _view.OnMouseUp(e);
                MouseClick += (sender, e) => _view.OnMouseClick(e);
                MouseDoubleClick += (sender, e) => _view.OnMouseDoubleClick(e);
                Click += (sender, e) => _view.OnClick(e);
                DoubleClick += (sender, e) => _view.OnDoubleClick(e);
                MouseMove += (sender, e) => _view.OnMouseMove(e);
                MouseLeave += (sender, e) => _view.OnMouseLeave(e);
                KeyDown += (sender, e) => _view.OnKeyDown(e);
                KeyUp += (sender, e) => _view.OnKeyUp(e);
                // The cells are drawn by their columns' renderers (the items keep the cells' texts).
                OwnerDraw = true;
                DrawColumnHeader += (sender, e) => e.DrawDefault = true;
                DrawSubItem += (sender, e) => _view.DrawListCell(e);
            }

            /// <summary>Shows the model's columns as the list's column headers (a column already shown by another list stays there).</summary>
            internal void ShowColumns(IList<TreeTableColumn> columns)
            {
                BeginUpdate();
                try
                {
                    Columns.Clear();
                    foreach (TreeTableColumn column in columns)
                        if (column.ListView == null)
                            Columns.Add(column);
                }
                finally
                {
                    EndUpdate();
                }
            }

            /// <summary>Shows every row, one below the other and indented by its depth, with its cells' texts (each on one line).</summary>
            internal void ShowRows(List<TreeTableViewNode> rows)
            {
                BeginUpdate();
                try
                {
                    Items.Clear();
                    foreach (TreeTableViewNode row in rows)
                        Items.Add(new ListViewItem(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, row.CellValues.Count),
                            i => _view.CellText(row, i)))) { IndentCount = Depth(row) });
                }
                finally
                {
                    EndUpdate();
                }
                ShowSelection(rows);
            }

            /// <summary>Marks the view's selected rows as the list's selected items (without handing that back to the view).</summary>
            internal void ShowSelection(List<TreeTableViewNode> rows)
            {
                _bShowing = true;
                try
                {
                    for (int i = 0; i < rows.Count && i < Items.Count; i++)
                        Items[i].Selected = _view.IsSelected(rows[i]);
                }
                finally
                {
                    _bShowing = false;
                }
            }

            internal void TypeImmediate(char c)
            {
                if (_editControl == null)
                {
                    _editControl = new TreeTableViewCellEditControl(string.Empty);
                    Controls.Add(_editControl);
                }
                _editControl.Text += c;
            }

            /// <summary>Opens the edit box (a text box in a frame) over the cell, with the text.</summary>
            internal void OpenEdit(string stText, System.Drawing.Rectangle bounds)
            {
                CloseEdit();
                _editControl = new TreeTableViewCellEditControl(stText) { Bounds = bounds };
                Controls.Add(_editControl);
            }

            /// <summary>Closes the edit box; the text it had (null when none was open).</summary>
            internal string CloseEdit()
            {
                if (_editControl == null)
                    return null;
                string stText = _editControl.Text;
                Control editControl = _editControl;
                _editControl = null;
                Controls.Remove(editControl);
                editControl.Dispose();
                return stText;
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_CHAR && _view.HookChar((char)m.WParam.ToInt64()))
                    return;
                base.WndProc(ref m);
            }
        }


        /// <summary>The row index the node is shown at, else -1.</summary>
        public int GetRowOfNode(TreeTableViewNode node)
        {
            return VisibleRows.IndexOf(node);
        }
    }
}
