// Stand-in of the host (IDE core) type IDiffGenericModificationsTable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The differences taken over in a generic diff, until they are written into the object. (Members are added as parts need them.)</summary>
    public interface IDiffGenericModificationsTable
    {
        bool IsDirty();

        /// <summary>Takes over (a second time: back) the right node's value into the left node.</summary>
        void AcceptValueModification(IDiffGenericNodePair nodes);

        /// <summary>Writes the values, the insertions and deletions and the replacements taken over into the object.</summary>
        void AssignModifications(PELTELOR.ElreVia.Core.Objects.IObject modifiableObject);

        void AcceptDeletionFromList(IDiffGenericListNode listNode, IDiffGenericListMemberNode deletedLeftNode);

        void AcceptInsertionToList(IDiffGenericListNode listNode, IDiffGenericListMemberNode insertedNode);

        void AcceptChildReplacements(IDiffGenericNodeWithReplacableChildren nodeParent, int childIndex, IDiffGenericNode replacementChild);
    }
}
