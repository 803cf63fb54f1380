// Stand-in of the host (IDE core) type IDiffGenericListNode: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node whose children are the members of a list (aligned by the diff engine).</summary>
    public interface IDiffGenericListNode : IDiffGenericNode
    {
        /// <summary>Writes the inserted members into the object's list and removes the deleted ones.</summary>
        void InsertAndDeleteFromList(IObject modifiableObject, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions);
    }
}
