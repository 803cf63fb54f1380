/*
 * Common base for diff tree nodes: subclasses supply the flat equality test and the display text,
 * while child storage, the list-comparison flag (false) and the icon (none) get defaults here.
 */
using System.Collections.Generic;

using System.Drawing;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal abstract class DiffGenericNodeBase : IDiffGenericNode
    {
        /// <summary>
        /// Filled by AddChild in subclasses; ChildNodes hands out this same list, not a copy.
        /// </summary>
        protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();

        #region IDiffGenericNode Members

        public abstract bool EqualsFlat(IDiffGenericNode other);
        public abstract string GetString();

        public IList<IDiffGenericNode> ChildNodes
        {
            get
            {
                return _children;
            }
        }

        public virtual bool CompareChildrenAsLists
        {
            get
            {
                return false;
            }
        }

        public virtual Icon Icon
        {
            get
            {
                return null;
            }
        }

        #endregion

    }
}
