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
                    _model.Inserted -= OnModelStructureChanged;
                    _model.Removed -= OnModelStructureChanged;
                }
                _model = value;
                if (_model != null)
                {
                    _model.Changed += OnModelChanged;
                    _model.Inserted += OnModelStructureChanged;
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

        internal int ItemHeight
        {
            get { return Font.Height + 2; }
        }

        internal int GetRowIndex(TreeTableViewNode node)
        {
            return _rows.IndexOf(node);
        }

        void BuildNodes()
        {
            foreach (TreeTableViewNode row in _rows)
                row.View = null;
            _rows.Clear();
            _viewNodes.Clear();
            _nodes.Clear();
            if (_model != null)
            {
                ITreeTableNode sentinel = _model.Sentinel;
                for (int i = 0; i < sentinel.ChildCount; i++)
                    _nodes.Add(AddRow(null, sentinel.GetChild(i)));
            }
            Invalidate();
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
                Invalidate();
            }
        }

        void OnModelStructureChanged(object sender, TreeTableModelEventArgs e)
        {
            BuildNodes();
        }
    }
}
