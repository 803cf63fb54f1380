// Stand-in of the host (IDE core) type IDiffGenericListModificationAssignmentBase: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>An entry of a list's new content.</summary>
    public interface IDiffGenericListModificationAssignmentBase
    {
    }
}
