// Stand-in of the host (IDE core) type ICompactDiffItem: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A block of a compacted comparison: the items of both sides and how they differ, or a count of skipped unchanged items.</summary>
    public interface ICompactDiffItem
    {
        IList<object> LeftItems { get; }

        IList<object> RightItems { get; }

        DiffState DiffState { get; }

        /// <summary>The number of unchanged items the block stands for (Skipped blocks only).</summary>
        int SkipCount { get; }
    }
}
