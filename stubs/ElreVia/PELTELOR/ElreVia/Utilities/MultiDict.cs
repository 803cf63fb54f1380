// Stand-in of the host (IDE core) type MultiDict: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A dictionary with a list of values for each key.</summary>
    public class MultiDict<TKey, TValue>
    {
        readonly Dictionary<TKey, IList<TValue>> _lists = new Dictionary<TKey, IList<TValue>>();
        readonly bool _bUniqueValues;

        MultiDict(bool bUniqueValues)
        {
            _bUniqueValues = bUniqueValues;
        }

        /// <summary>A new, empty one; with <paramref name="bUniqueValues"/> a value already in a key's list is not added again.</summary>
        public static MultiDict<TKey, TValue> Create(bool bUniqueValues)
        {
            return new MultiDict<TKey, TValue>(bUniqueValues);
        }

        public void Add(TKey key, TValue value)
        {
            IList<TValue> list;
            if (!_lists.TryGetValue(key, out list))
                _lists.Add(key, list = new List<TValue>());
            if (!_bUniqueValues || !list.Contains(value))
                list.Add(value);
        }

        public bool TryGetValue(TKey key, out IList<TValue> values)
        {
            return _lists.TryGetValue(key, out values);
        }
    }
}
