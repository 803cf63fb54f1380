/*
 * Abstract base for compare nodes that have children. It keeps an ordered child list that
 * subclasses fill through AddChild, and leaves text, icon and flat equality to them.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    internal abstract class ParentDiffNode : AttributedDiffNode, IDiffGenericNode
    {
        private LList<IDiffGenericNode> _children;

        internal ParentDiffNode()
        {
            _children = new LList<IDiffGenericNode>();
        }

        #region IDiffGenericNode Members

        #region Implements IDiffGenericNode

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it affect this node's
        /// children.
        /// </summary>
        public System.Collections.Generic.IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        #endregion

        #endregion

        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract System.Drawing.Icon Icon { get; }

        public abstract string GetString();
    }
}
