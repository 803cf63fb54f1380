// Stand-in of the host (IDE core) type IDiffGenericNodeShowOnlyIfDifferent: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node that the diff leaves out when it equals the other side.</summary>
    public interface IDiffGenericNodeShowOnlyIfDifferent : IDiffGenericNode
    {
    }
}
