// Stand-in of the host (IDE core) type IDiffGenericReadOnlyContentProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A content provider whose differences can't be taken over (its viewer is read-only).</summary>
    public interface IDiffGenericReadOnlyContentProvider : IDiffGenericContentProvider
    {
    }
}
