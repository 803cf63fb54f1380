// Stand-in of the host (IDE core) type IDiffGenericListComparisonDisableOpposeChanges: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A list node whose changed members are shown as a deletion and an insertion, not as one changed row.</summary>
    public interface IDiffGenericListComparisonDisableOpposeChanges : IDiffGenericNode
    {
    }
}
