// Part 185's own code that was not shipped, written for this build: one item of a three-way comparison.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// An item of a three-way comparison: the left, base and right items (null where missing), the two-way states of
    /// left and right against the base and against each other, and the state of the run it belongs to (set once the
    /// run is analysed).
    /// </summary>
    internal class Diff3Item : IDiff3Item
    {
        internal Diff3Item(object leftItem, object baseItem, object rightItem, DiffState leftBaseState, DiffState rightBaseState, DiffState leftRightState, Diff3ItemState itemState, Diff3SequenceState sequenceState)
        {
            LeftItem = leftItem;
            BaseItem = baseItem;
            RightItem = rightItem;
            LeftBaseState = leftBaseState;
            RightBaseState = rightBaseState;
            LeftRightState = leftRightState;
            ItemState = itemState;
            SequenceState = sequenceState;
        }

        public object LeftItem { get; }

        public object BaseItem { get; }

        public object RightItem { get; }

        public DiffState LeftBaseState { get; }

        public DiffState RightBaseState { get; }

        public DiffState LeftRightState { get; }

        public Diff3ItemState ItemState { get; }

        public Diff3SequenceState SequenceState { get; internal set; }
    }
}
