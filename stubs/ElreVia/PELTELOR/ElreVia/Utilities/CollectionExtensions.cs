// Stand-in of the host (IDE core) type CollectionExtensions: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Helpers on collections.</summary>
    public static class CollectionExtensions
    {
        /// <summary>The items in a new list.</summary>
        public static LList<T> ToLList<T>(this IEnumerable<T> items)
        {
            var list = new LList<T>();
            list.AddRange(items);
            return list;
        }

        /// <summary>The one item as a sequence.</summary>
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>The items of both sequences, where a null sequence counts as empty.</summary>
        public static IEnumerable<T> ConcatNullable<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            return (first ?? Enumerable.Empty<T>()).Concat(second ?? Enumerable.Empty<T>());
        }

        /// <summary>The items in a new dictionary, keyed and valued by the selectors (a key twice throws).</summary>
        public static LDictionary<TKey, TValue> ToLDictionary<T, TKey, TValue>(this IEnumerable<T> items, System.Func<T, TKey> keySelector, System.Func<T, TValue> valueSelector)
        {
            var dictionary = new LDictionary<TKey, TValue>();
            foreach (T item in items)
                dictionary.Add(keySelector(item), valueSelector(item));
            return dictionary;
        }
    }
}
