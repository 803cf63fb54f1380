// Part 185's own code that was not shipped, written for this build: one item of a two-way comparison.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>An item of a comparison: the left and the right item (null where missing) and how they differ.</summary>
    internal class DiffItem : IDiffItem2
    {
        internal DiffItem(object leftItem, object rightItem, DiffState diffState)
        {
            LeftItem = leftItem;
            RightItem = rightItem;
            DiffState = diffState;
        }

        public object LeftItem { get; }

        public object RightItem { get; }

        public DiffState DiffState { get; }

        public override string ToString()
        {
            return string.Format("{0}: {1} | {2}", DiffState, LeftItem, RightItem);
        }
    }
}
