// Missing vendor code (ALDARIO.Utilities.CollectionExtensions), written for part 086: collection helpers.
using System;
using System.Collections.Generic;

namespace ALDARIO.Utilities.CollectionExtensions
{
    public static class CollectionExtensionMethods
    {
        /// <summary>Adds every item to the collection (a set keeps each item once).</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>Runs the action for each item (written for part 091).</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }
    }
}
