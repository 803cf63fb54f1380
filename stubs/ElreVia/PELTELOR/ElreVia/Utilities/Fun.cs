// Stand-in of the host (IDE core) type Fun: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's functional helpers over sequences.</summary>
    public static class Fun
    {
        /// <summary>The element at the zero-based position; throws when the sequence is shorter.</summary>
        public static T Nth<T>(int n, IEnumerable<T> seq)
        {
            return seq.ElementAt(n);
        }

        /// <summary>The first element that matches; throws when none does.</summary>
        public static T Find<T>(Predicate<T> pred, IEnumerable<T> seq)
        {
            foreach (T element in seq)
                if (pred(element))
                    return element;
            throw new InvalidOperationException("No element matches.");
        }

        /// <summary>The position of the first element that matches; -1 when none does.</summary>
        public static int FindFirstIdx<T>(Predicate<T> pred, IEnumerable<T> seq)
        {
            int i = 0;
            foreach (T element in seq)
            {
                if (pred(element))
                    return i;
                i++;
            }
            return -1;
        }

        /// <summary>A new array of the elements.</summary>
        public static T[] ToArr<T>(this IEnumerable<T> seq)
        {
            return seq.ToArray();
        }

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
