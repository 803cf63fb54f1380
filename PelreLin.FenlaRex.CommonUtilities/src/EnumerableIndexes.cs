// Written for this build (the family's missing code, namespace PelreLin.FenlaRex.CommonUtilities): the index of the first
// item that matches, on any sequence (an array too), as 034's declaration editor watcher calls it.
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.CommonUtilities
{
    public static class EnumerableIndexes
    {
        /// <summary>The index of the first item the predicate accepts; -1 when none does (or the sequence is null).</summary>
        public static int FindIndex<T>(this IEnumerable<T> items, Predicate<T> match)
        {
            if (match == null)
                throw new ArgumentNullException(nameof(match));
            if (items == null)
                return -1;
            int index = 0;
            foreach (T item in items)
            {
                if (match(item))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
