/*
 * Library filter built from a list of excludes. A null list becomes an empty sequence, which
 * excludes no library; a non-null list is copied into an array.
 */
using System.Collections.Generic;
using System.Linq;

namespace DeviceService
{
    internal class LibraryFilter : ILibraryFilter
    {
        public LibraryFilter(IEnumerable<ILibraryExclude> excludes)
        {
            var excludesDistinct = excludes != null ? excludes.ToArray() : null;
            Excludes = excludesDistinct ?? Enumerable.Empty<ILibraryExclude>();
        }

        public IEnumerable<ILibraryExclude> Excludes { get; private set; }
    }
}
