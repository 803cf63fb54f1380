// Stand-in of the host (IDE core) type LSortedList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's sorted list class: a plain sorted list.</summary>
    public class LSortedList<TKey, TValue> : SortedList<TKey, TValue>
    {
    }
}
