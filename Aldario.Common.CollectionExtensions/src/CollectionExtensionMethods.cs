// Missing vendor code (Aldario.Common.CollectionExtensions), written for part 130: removing the items that match a condition.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aldario.Common.CollectionExtensions
{
    public static class CollectionExtensionMethods
    {
        /// <summary>
        /// Removes every item that matches, one by one (so an observable collection tells of each
        /// removal), and returns how many were removed.
        /// </summary>
        public static int Remove<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            var matches = collection.Where(predicate).ToList();
            foreach (T item in matches)
                collection.Remove(item);
            return matches.Count;
        }
    }
}
