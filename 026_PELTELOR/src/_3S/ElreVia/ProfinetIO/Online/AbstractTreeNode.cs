using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// Represents AbstractTreeNode.
    /// </summary>
    public abstract class AbstractTreeNode : ITreeTableNode
    {

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        /// <value>The child nodes.</value>
        internal List<ITreeTableNode> ChildNodes
        {
            get { return _children; }
        }

        protected ITreeTableModel _model;
        protected ITreeTableNode _parent;

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <returns>An object representing the value of the specific column for this node, maybe string</returns>
        public abstract object GetValue(int nColumnIndex);
        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <param name="value">The value.</param>
        public abstract void SetValue(int nColumnIndex, object value);

        protected List<ITreeTableNode> _children = new List<ITreeTableNode>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractTreeNode"/> class.
        /// </summary>
        /// <param name="treeTableModel">The TreeTableModel.</param>
        /// <param name="parent">The parent node.</param>
        public AbstractTreeNode(ITreeTableModel treeTableModel, ITreeTableNode parent)
        {
            _model = treeTableModel;
            _parent = parent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractTreeNode"/> class.
        /// </summary>
        public AbstractTreeNode()
        {
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="child">The child.</param>
        public void AddChild(AbstractTreeNode child)
        {
            // Model and parent are set before insertion so the inserted event sees a fully linked
            // child.
            child._model = _model;
            child._parent = this;
            this.AddChild((ITreeTableNode)child);
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="child">The child.</param>
        public void AddChild(ITreeTableNode child)
        {
            _children.Add(child);
            TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(this, GetIndex(child), child);
            // A child added through the ITreeTableNode overload keeps its own parent; only the
            // AbstractTreeNode overloads set it.
            _model.RaiseInserted(eventArgs);
        }

        /// <summary>
        /// Inserts the child.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="child">The child.</param>
        public void InsertChild(int index, AbstractTreeNode child)
        {
            // index must lie from 0 to ChildCount, otherwise List.Insert throws.
            child._model = _model;
            child._parent = this;
            _children.Insert(index, child);
            TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(this, GetIndex(child), child);
            _model.RaiseInserted(eventArgs);
        }

        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="child">The child.</param>
        internal void RemoveChild(ITreeTableNode child)
        {
            // The index is read before removal so the removed event reports where the child was; a
            // node that is not a child is ignored and raises no event.
            int index = GetIndex(child);
            if (index >= 0)
            {
                _children.Remove(child);
                TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(this, index, child);
                _model.RaiseRemoved(eventArgs);
            }
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Gets a value indicating whether this node has children.
        /// </summary>
        /// <value><c>true</c> if this node has children; otherwise, <c>false</c>.</value>
        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        /// <summary>
        /// Gets the child count.
        /// </summary>
        /// <value>The child count.</value>
        public int ChildCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// Gets the child.
        /// </summary>
        /// <param name="nIndex">Index of the n.</param>
        /// <returns>ITreeTableNode</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The index of the given node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// Determines whether is editable the specified column index.
        /// </summary>
        /// <param name="nColumnIndex">Index of the n column.</param>
        /// <returns>
        /// 	<c>true</c> if is editable the specified n column index; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        /// <value>The parent node.</value>
        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Swaps the specified n index1 node for n index2 node.
        /// </summary>
        /// <param name="nIndex1">Index of the n index1 node.</param>
        /// <param name="nIndex2">Index of the n index2 node.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion
    }
}
