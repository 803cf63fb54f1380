using System.Collections.Generic;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    /// <summary>
    /// Root node which is not shown in compare view.
    /// Used to set the list type to IDiffGenericListNode
    /// </summary>
    internal sealed class InvisibleRootDiffNode : ParentDiffNode, IDiffGenericListNode
    {
        /// <summary>
        /// Returns null because the root is never displayed.
        /// </summary>
        public override string GetString()
        {
            return null;
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
        }

        /// <summary>
        /// Always false, so two invisible roots never count as equal.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }

        public override System.Drawing.Icon Icon
        {
          get { return null; }
        }
    }
}
