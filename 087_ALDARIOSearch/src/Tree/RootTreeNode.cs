/*
 * Serves as the parentless top of a node tree. Its Parent is always null, it always reports itself
 * selected, and its Select, Unselect and Show do nothing. Nodes added here get this node as their
 * Parent, so upward walks over Parent end at it.
 */
namespace ALDARIO.Search.Tree
{
    using System.Collections.ObjectModel;
    using Interfaces;

    #region Usings

    using System.Collections.Generic;

    #endregion

    internal class RootTreeNode : ITreeNode
    {
        private string _caption = string.Empty;
        private List<ITreeNode> _children = new List<ITreeNode>();
        public string Caption
        {
            get { return _caption; }
        }

        public ITreeNode Parent
        {
            get { return null; }
            // Setting a parent on the root always throws.
            set { throw new System.InvalidOperationException("Cannot set Parent for RootNode!"); }
        }
        public ReadOnlyCollection<ITreeNode> Children
        {
            // Returns a new read-only wrapper over the live list on each call, so callers see
            // later additions but cannot modify the list.
            get { return new ReadOnlyCollection<ITreeNode>(_children); }
        }
        public bool IsCaptionVisible
        {
            get { return false; }
        }

        #region Public methods
        #region Notifications

        public bool IsSelected()
        {
            return true;
        }

        public void Select()
        { }

        public void Unselect()
        { }

        public void Show()
        { }
        #endregion
        #region Child nodes

        public void AddChildNode(ITreeNodeParentSettable childNode)
        {
            childNode.Parent = this;
            _children.Add(childNode);
        }

        public bool RemoveChildNode(ITreeNodeParentSettable childNode)
        {
            // A node that is not in the list keeps its Parent, and the method returns false.
            if (_children.Remove(childNode))
            {
                childNode.Parent = null;
                return true;
            }

            return false;
        }

        public void RemoveAllChildNodes()
        {
            _children.Clear();
        }
        #endregion

        #endregion
    }
}
