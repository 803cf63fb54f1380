// Stand-in of the host (IDE core) type RejectedHunkFormatter: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Writes the result of applying a diff: the hunks that could not be applied, then the merged items.</summary>
    public delegate IEnumerable<object> RejectedHunkFormatter(IEnumerable<IDiffItem> mergedSequence, IEnumerable<IEnumerable<IDiffItem>> rejectedHunks);
}
