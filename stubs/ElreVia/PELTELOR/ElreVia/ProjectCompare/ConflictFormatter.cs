// Stand-in of the host (IDE core) type ConflictFormatter: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Writes a conflicting range of a three-way merge: the left, base and right items of the range.</summary>
    public delegate IEnumerable<object> ConflictFormatter(IEnumerable<object> leftItems, IEnumerable<object> baseItems, IEnumerable<object> rightItems);
}
