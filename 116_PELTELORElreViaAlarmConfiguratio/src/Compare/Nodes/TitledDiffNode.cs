/*
 * Provides a parent compare node identified by a fixed title and icon, matched against other
 * titled nodes by title text. Its list-member operations do nothing, and its virtual index is
 * always 0.
 */
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    internal class TitledDiffNode : ParentDiffNode, IDiffGenericNode, IDiffGenericListMemberNode
    {
        #region Private fields

        private readonly string _stTitle;
        private readonly System.Drawing.Icon _icon;

        #endregion

        #region Constructors...

        internal TitledDiffNode(string stTitle, System.Drawing.Icon icon)
        {
            _stTitle = stTitle;
            _icon = icon;
        }
        #endregion

        #region Implements IDiffGenericNode

        /// <summary>
        /// Uses string equality on GetString, so subclasses that override it are compared by their
        /// own text; two null titles match.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            TitledDiffNode other2 = other as TitledDiffNode;

            return other2 != null && other2.GetString() == GetString();
        }
        public override System.Drawing.Icon Icon
        {
            get { return _icon; }
        }

        public override string GetString()
        {
            return _stTitle;
        }

        #endregion

        #region implements IDiffGenericListMemberNode Members...

        public virtual void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
        }

        /// <summary>
        /// Reads always return 0, and assigned values are discarded.
        /// </summary>
        public virtual int VirtualIndex
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion
    }
}
