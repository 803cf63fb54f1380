// Part 185's own code that was not shipped, written for this build: a skipped block of a compacted comparison.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Stands for a number of unchanged items left out of a compacted comparison.</summary>
    internal class CompactDiffSkippedItem : ICompactDiffItem
    {
        static readonly IList<object> EMPTY = new object[0];

        internal CompactDiffSkippedItem(int nSkipCount)
        {
            SkipCount = nSkipCount;
        }

        public IList<object> LeftItems
        {
            get { return EMPTY; }
        }

        public IList<object> RightItems
        {
            get { return EMPTY; }
        }

        public DiffState DiffState
        {
            get { return DiffState.Skipped; }
        }

        public int SkipCount { get; }
    }
}
