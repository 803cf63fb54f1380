// Stand-in of the host (IDE core) type LList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's list class: a plain list.</summary>
    public class LList<T> : List<T>
    {
        public LList()
        {
        }

        public LList(int nCapacity)
            : base(nCapacity)
        {
        }

        public LList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>The items that match, as the host's list.</summary>
        public new LList<T> FindAll(System.Predicate<T> match)
        {
            return new LList<T>(base.FindAll(match));
        }
    }
}
