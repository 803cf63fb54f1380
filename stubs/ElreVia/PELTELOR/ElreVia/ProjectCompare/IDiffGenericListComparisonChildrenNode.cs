// Stand-in of the host (IDE core) type IDiffGenericListComparisonChildrenNode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node whose children are aligned by the diff engine like list members (without virtual indexes).</summary>
    public interface IDiffGenericListComparisonChildrenNode : IDiffGenericNode
    {
    }
}
