/*
 * Extension methods over sequences that run an action on each item, copy items into a read-only
 * collection, flatten nested sequences, drop null items, split items into fixed-size arrays, find
 * the first matching position, and sort items by their own ordering or a given comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;

namespace NetExtensions
{
    /// <summary>
    /// Extension utility for collections.
    /// </summary>
    [JetBrains.Annotations.PublicAPI]
    public static class EnumerableExtension
    {
        /// <summary>
        /// Invokes an action on each item.
        /// </summary>
        public static void ForEach<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            Contracts.RequireArgNotNull(source, nameof(source));
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Convert IEnumerable to a ReadOnlyCollection of the same type.
        /// </summary>
        public static ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(
          this IEnumerable<TSource> source)
        {
            // ToArray takes a snapshot, so later changes to the source do not show through the
            // returned collection.
            return new ReadOnlyCollection<TSource>(source.ToArray());
        }

        /// <summary>
        /// Flattens the specified source.
        /// </summary>
        public static IEnumerable<TSource> SelectMany<TSource>(
          this IEnumerable<IEnumerable<TSource>> source)
        {
            return source.SelectMany(i=>i);
        }

        public static IEnumerable<TSource> WhereIsNotNull<TSource>(this IEnumerable<TSource> source) 
            where TSource:class
        {
            // A null source yields an empty sequence instead of throwing.
            return source?.Where(item => item != null) ?? Enumerable.Empty<TSource>();
        }

        public static IEnumerable<TSource[]> Chunk<TSource>(this IEnumerable<TSource> source, int size)
        {
            // Because the method uses yield, these checks run only when enumeration starts, not
            // when Chunk is called.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (size < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(size));
            }

            // A List argument is read in place and anything else is copied once; ToList never
            // returns null, so the block always runs.
            if (source is List<TSource> sourceList ||
                (sourceList = source.ToList()) != null)
            {
                var copiedVarsCount = 0;
                while (copiedVarsCount < sourceList.Count)
                {
                    // The last chunk takes whatever remains: 10 items with size 4 give chunks of
                    // 4, 4 and 2.
                    var chunkSize = Math.Min(size, sourceList.Count - copiedVarsCount);
                    var chunk = new TSource[chunkSize];
                    sourceList.CopyTo(copiedVarsCount, chunk, 0, chunkSize);
                    yield return chunk;
                    copiedVarsCount += chunkSize;
                }
            }
        }

        /// <summary>
        /// Returns the zero-based position of the first item equal to value under the default
        /// equality comparer, or -1 if none matches: searching [a, b, c] for c gives 2.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, T value)
        {
            int retVal = 0;
            var comp = EqualityComparer<T>.Default;
            foreach (var item in source)
            {
                if (comp.Equals(item, value)) return retVal;
                retVal++;
            }
            return -1;
        }

        /// <summary>
        /// Same scan as the value overload, but the predicate decides the match.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            int retVal = 0;
            foreach (var item in source)
            {
                if (match(item)) return retVal;
                retVal++;
            }
            return -1;
        }

        /// <summary>
        /// Sorts by the type's default comparer; LINQ ordering is stable, so equal items keep their
        /// input order.
        /// </summary>
        public static IEnumerable<T> OrderBy<T>(this IEnumerable<T> source)
        {
            return source.OrderBy(x => x);
        }

        public static IEnumerable<T> OrderBy<T>(this IEnumerable<T> source, IComparer<T> comparer)
        {
            return source.OrderBy(x => x, comparer);
        }
    }
}
