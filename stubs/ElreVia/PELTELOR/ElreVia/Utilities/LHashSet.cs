// Stand-in of the host (IDE core) type LHashSet: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's hash set: a plain HashSet.</summary>
    public class LHashSet<T> : HashSet<T>
    {
        public LHashSet()
        {
        }

        public LHashSet(IEqualityComparer<T> comparer) : base(comparer)
        {
        }

        public LHashSet(IEnumerable<T> items) : base(items)
        {
        }
    }
}
