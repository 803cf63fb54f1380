// Stand-in of the host (IDE core) type LDictionary: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's dictionary: a plain Dictionary.</summary>
    public class LDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public LDictionary()
        {
        }

        public LDictionary(int nCapacity) : base(nCapacity)
        {
        }

        public LDictionary(IEqualityComparer<TKey> comparer) : base(comparer)
        {
        }

        public LDictionary(IDictionary<TKey, TValue> items) : base(items)
        {
        }
    }
}
