// Stand-in of the host (IDE core) type IDiffGenericListModificationAssignmentListMember: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>An entry of a list's new content: a member taken over from the other side.</summary>
    public interface IDiffGenericListModificationAssignmentListMember : IDiffGenericListModificationAssignmentBase
    {
        IDiffGenericListMemberNode ListMember { get; }
    }
}
