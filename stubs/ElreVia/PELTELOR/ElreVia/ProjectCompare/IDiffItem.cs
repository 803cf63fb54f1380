// Stand-in of the host (IDE core) type IDiffItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>One item of a comparison: the left and the right item (null where missing) and how they differ.</summary>
    public interface IDiffItem
    {
        object LeftItem { get; }

        object RightItem { get; }

        DiffState DiffState { get; }
    }
}
