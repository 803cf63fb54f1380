// Stand-in of the host (IDE core) type IDiffGenericListModificationAssignmentValue: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>An entry of a list's new content: an original member's content.</summary>
    public interface IDiffGenericListModificationAssignmentValue : IDiffGenericListModificationAssignmentBase
    {
        object Value { get; }
    }
}
