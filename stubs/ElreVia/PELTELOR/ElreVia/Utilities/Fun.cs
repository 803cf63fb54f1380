// Stand-in of the host (IDE core) type Fun: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's functional helpers over sequences.</summary>
    public static class Fun
    {
        /// <summary>The function applied to each element, in order.</summary>
        public static IEnumerable<R> Map<T, R>(Func<T, R> f, IEnumerable<T> seq)
        {
            return seq.Select(f);
        }

        /// <summary>The elements without repeats, each at its first place.</summary>
        public static IEnumerable<T> Unique<T>(IEnumerable<T> seq)
        {
            return seq.Distinct();
        }

        /// <summary>A new list of the elements, sorted by the comparison (stable).</summary>
        public static IList<T> Sorted<T>(Comparison<T> cmp, IEnumerable<T> seq)
        {
            return seq.OrderBy(e => e, Comparer<T>.Create(cmp)).ToList();
        }
    }
}
