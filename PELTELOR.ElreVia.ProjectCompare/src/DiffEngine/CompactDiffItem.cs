// Part 185's own code that was not shipped, written for this build: a block of a compacted comparison.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A block of equal, inserted, deleted or changed items of both sides (a copy of the items given).</summary>
    internal class CompactDiffItem : ICompactDiffItem
    {
        internal CompactDiffItem(IEnumerable<object> leftItems, IEnumerable<object> rightItems, DiffState diffState)
        {
            LeftItems = new ReadOnlyCollection<object>((leftItems ?? Enumerable.Empty<object>()).ToList());
            // An equal block holds one list for both sides; it is kept as one.
            RightItems = ReferenceEquals(leftItems, rightItems) ? LeftItems : new ReadOnlyCollection<object>((rightItems ?? Enumerable.Empty<object>()).ToList());
            DiffState = diffState;
        }

        public IList<object> LeftItems { get; }

        public IList<object> RightItems { get; }

        public DiffState DiffState { get; }

        /// <summary>Only skipped blocks stand for items they don't hold.</summary>
        public int SkipCount
        {
            get { return 0; }
        }
    }
}
