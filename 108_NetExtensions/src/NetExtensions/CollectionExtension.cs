using System.Collections.Generic;

namespace NetExtensions
{
    /// <summary>
    /// Extensions of collections.
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// Add a range of item to the collection.
        /// </summary>
        public static void AddRange<T>(
            this ICollection<T> collection,
            IEnumerable<T> items)
        {
            // Both checks run before any item is added, so a null argument never leaves the
            // collection partly filled.
            Contracts.RequireArgNotNull(collection, nameof(collection));
            Contracts.RequireArgNotNull(items, nameof(items));

            // Items are added one by one; if Add throws midway, the items added so far stay in the
            // collection.
            foreach (T item in items)
                collection.Add(item);
        }

    }
}
