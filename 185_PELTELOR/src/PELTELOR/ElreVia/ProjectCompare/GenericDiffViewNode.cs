/*
 * One row of the diff tree-table: it holds the left and right source nodes, a fixed diff state, a
 * changeable accept state and the child rows, and it exposes them to the tree-table control
 * through ITreeTableNode. GetValue turns the state and the acceptance into per-column cell data
 * with colors and font. GenericDiffViewModel creates the rows and appends children through
 * AddChildNode, which keeps each child's stored index in step with its position; navigation in the
 * model relies on that index.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	#region Using Directives

	using System;
    using System.Collections.Generic;
    using System.Diagnostics;
	using System.Drawing;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Controls.Controls;

	#endregion

    /// <summary>
    /// Node for comparing a specific point of contents.
    /// </summary>
    internal class GenericDiffViewNode : ITreeTableNode
    {
        internal GenericDiffViewNode(GenericDiffViewModel model, GenericDiffViewNode parent, IDiffGenericNode leftNode,
            IDiffGenericNode rightNode, DiffState diffState, int nIndexInParent)
        {
            Debug.Assert(model != null, "model != null");

            _model = model;
            _parent = parent;
            _leftNode = leftNode;
            _rightNode = rightNode;
            _diffState = diffState;
            _nIndexInParent = nIndexInParent;
        }

        internal IDiffGenericNode LeftNode
        {
            get { return _leftNode; }
        }

        internal IDiffGenericNode RightNode
        {
            get { return _rightNode; }
        }

        internal IEnumerable<GenericDiffViewNode> ChildNodes
        {
            get { return _childNodes; }
        }

        internal DiffState DiffState
        {
            get { return _diffState; }
        }

        /// <summary>
        /// The setter notifies the model with the parent, the index and this row, even when the
        /// value does not change, so the row can be repainted with the acceptance colors.
        /// </summary>
        internal AcceptState AcceptState
        {
            get { return _acceptState; }
            set
            {
                _acceptState = value;
                _model.RaiseChanged(new TreeTableModelEventArgs(_parent, _nIndexInParent, this));
            }
        }

        internal int IndexInParent
        {
            get { return _nIndexInParent; }
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        /// <summary>
        /// Returns the argument's stored index without checking that it is a child of this row, and
        /// -1 for any other node type.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            if (node is GenericDiffViewNode) return ((GenericDiffViewNode) node)._nIndexInParent;
            return -1;
        }

        /// <summary>
        /// Column 0 shows the left side and column 1 the right side. Example: an unaccepted Added
        /// row shows the left node green on light gray next to an empty green cell; once accepted,
        /// column 0 becomes an empty blue cell on gold and column 1 an empty gold cell.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // The state tests run in a fixed order (equal, added, deleted, replaced), so a
                    // state that matches several tests takes the first branch.
                    if (Common.IsEqual(_diffState)) return new GenericDiffViewNodeData(_leftNode, Color.Black, Color.White, FontStyle.Regular);
                    if (Common.IsAdded(_diffState)) {
                        if (Common.IsAnythingAccepted(AcceptState)) return new GenericDiffViewNodeData(null, Color.Blue, ACCEPT_COLOR, FontStyle.Bold);
                        else return new GenericDiffViewNodeData(_leftNode, Color.Green, Color.LightGray, FontStyle.Bold);
                    }
                    if (Common.IsDeleted(_diffState)) {
                        if (Common.IsAnythingAccepted(AcceptState)) return new GenericDiffViewNodeData(_rightNode, Color.Blue, ACCEPT_COLOR, FontStyle.Bold);
                        else return new GenericDiffViewNodeData(null, Color.Blue, Color.LightGray, FontStyle.Bold);
                    }
                    // Replaced states and any other remaining state produce the same red cells.
                    if (Common.IsReplaced(_diffState)) {
                        if (Common.IsAnythingAccepted(AcceptState)) return new GenericDiffViewNodeData(_rightNode, Color.Red, ACCEPT_COLOR, FontStyle.Bold);
                        else return new GenericDiffViewNodeData(_leftNode, Color.Red, Color.LightGray, FontStyle.Bold);
                    }
                    if (Common.IsAnythingAccepted(AcceptState)) return new GenericDiffViewNodeData(_rightNode, Color.Red, ACCEPT_COLOR, FontStyle.Bold);
                    else return new GenericDiffViewNodeData(_leftNode, Color.Red, Color.LightGray, FontStyle.Bold);

                case 1:
                    if (Common.IsEqual(_diffState)) return new GenericDiffViewNodeData(_rightNode, Color.Black, Color.White, FontStyle.Regular);
                    // In the right column, an Added row never shows a node; only its background
                    // turns gold when accepted.
                    if (Common.IsAdded(_diffState)) {
                        Color added_color = Color.LightGray;
                        if (Common.IsAnythingAccepted(AcceptState)) added_color = ACCEPT_COLOR;
                        return new GenericDiffViewNodeData(null, Color.Green, added_color, FontStyle.Bold);
                    }
                    if (Common.IsDeleted(_diffState)) {
                        Color removed_color = Color.LightGray;
                        if (Common.IsAnythingAccepted(AcceptState)) removed_color = ACCEPT_COLOR;
                        return new GenericDiffViewNodeData(_rightNode, Color.Blue, removed_color, FontStyle.Bold);
                    }
                    else {
                        Color modified_color = Color.LightGray;
                        if (Common.IsAnythingAccepted(AcceptState)) modified_color = ACCEPT_COLOR;
                        return new GenericDiffViewNodeData(_rightNode, Color.Red, modified_color, FontStyle.Bold);
                    }

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return _childNodes.Count > 0; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Besides swapping the rows, this rewrites both stored indexes so that sibling navigation
        /// in the model stays correct.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            GenericDiffViewNode tempNode = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = tempNode;
            _childNodes[nIndex1]._nIndexInParent = nIndex1;
            _childNodes[nIndex2]._nIndexInParent = nIndex2;
        }

        #endregion

        internal void AddChildNode(GenericDiffViewNode childNode)
        {
            if (childNode == null) throw new ArgumentNullException("childNode");

            _childNodes.Add(childNode);
            // The stored index is the child's position right after the append.
            childNode._nIndexInParent = _childNodes.Count - 1;
        }

        internal bool IsEverythingAccepted()
        {
            // Only Unchanged rows are exempt from acceptance; the check then recurses into every
            // child.
            if(_diffState != DiffState.Unchanged && _acceptState == AcceptState.None) return false;
            foreach (GenericDiffViewNode childNode in _childNodes) {
                if(!childNode.IsEverythingAccepted()) return false;
            }
            return true;
        }

        internal int GetAcceptedDiffStateCount(DiffState state)
        {
            int count = 0;
            // The states are tested as bit flags, so a mask that combines several states counts
            // accepted rows of any of them.
            if ((DiffState & state) != 0 && AcceptState != AcceptState.None) count++;
            foreach (GenericDiffViewNode childNode in _childNodes) {
                count += childNode.GetAcceptedDiffStateCount(state);
            }
            return count;
        }

        private readonly GenericDiffViewModel _model;
        private readonly GenericDiffViewNode _parent;
        private readonly IDiffGenericNode _leftNode;
        private readonly IDiffGenericNode _rightNode;
        private readonly DiffState _diffState;
        private readonly LList<GenericDiffViewNode> _childNodes = new LList<GenericDiffViewNode>();

        /// <summary>
        /// Not readonly, because AddChildNode and SwapChildren reassign it after construction.
        /// </summary>
        private int _nIndexInParent;
        private AcceptState _acceptState;

        private static readonly Color ACCEPT_COLOR = Color.Gold;
    }

    /// <summary>
    /// Immutable cell value for a GenericDiffViewNode column: the node to render, which is null for
    /// an empty cell, its fore and back colors and its font style.
    /// </summary>
    internal class GenericDiffViewNodeData
    {
        internal readonly IDiffGenericNode Node;
        internal readonly Color ForeColor;
        internal readonly Color BackColor;
        internal readonly FontStyle FontStyle;

        internal GenericDiffViewNodeData(IDiffGenericNode node, Color foreColor, Color backColor, FontStyle fontStyle)
        {
            Node = node;
            ForeColor = foreColor;
            BackColor = backColor;
            FontStyle = fontStyle;
        }
    }
}
