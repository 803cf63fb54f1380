// Stand-in of the host (IDE core) type IDiff3Item: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>One item of a three-way comparison: the left, base and right items (null where missing) and how they differ.</summary>
    public interface IDiff3Item
    {
        object LeftItem { get; }

        object BaseItem { get; }

        object RightItem { get; }

        Diff3ItemState ItemState { get; }

        Diff3SequenceState SequenceState { get; }
    }
}
