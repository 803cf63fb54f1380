// Part 185's own code that was not shipped, written for this build: a placeholder for skipped unchanged items.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Stands for a number of unchanged items left out of a comparison (no items of its own).</summary>
    internal class DiffSkippedItem : IDiffItem2
    {
        internal DiffSkippedItem(int nSkipCount)
        {
            SkipCount = nSkipCount;
        }

        public int SkipCount { get; }

        public object LeftItem
        {
            get { return null; }
        }

        public object RightItem
        {
            get { return null; }
        }

        public DiffState DiffState
        {
            get { return DiffState.Skipped; }
        }
    }
}
