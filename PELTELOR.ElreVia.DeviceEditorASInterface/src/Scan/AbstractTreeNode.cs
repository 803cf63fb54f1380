// Written for this build: the AS-Interface plug-in's own base of the rows of its address and scan tables (not shipped).
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Scan
{
    /// <summary>A row of a tree table (children kept in a list; not editable unless a row says so).</summary>
    internal abstract class AbstractTreeNode : ITreeTableNode
    {
        readonly List<ITreeTableNode> _children = new List<ITreeTableNode>();

        protected AbstractTreeNode(ITreeTableModel treeTableModel, ITreeTableNode parent)
        {
            Model = treeTableModel;
            Parent = parent;
        }

        protected ITreeTableModel Model { get; }

        public ITreeTableNode Parent { get; }

        public bool HasChildren { get { return _children.Count > 0; } }

        public int ChildCount { get { return _children.Count; } }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public void AddChild(ITreeTableNode node)
        {
            _children.Add(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            ITreeTableNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        public abstract object GetValue(int nColumnIndex);

        public virtual void SetValue(int nColumnIndex, object value)
        {
        }

        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }
    }
}
