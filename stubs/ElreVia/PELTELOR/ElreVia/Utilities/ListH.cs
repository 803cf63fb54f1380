// Stand-in of the host (IDE core) type ListH: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Helpers around lists.</summary>
    public static class ListH
    {
        /// <summary>A new list of the elements of the sequence.</summary>
        public static List<T> Create<T>(IEnumerable<T> seq)
        {
            return new List<T>(seq);
        }
    }
}
