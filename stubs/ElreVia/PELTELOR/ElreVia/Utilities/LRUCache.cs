// Stand-in of the host (IDE core) type LRUCache: a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// A cache of at most the capacity entries, the most recently used first: adding or finding an entry makes it the
    /// most recent; adding beyond the capacity drops the least recent.
    /// </summary>
    public class LRUCache<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        readonly int _nCapacity;
        readonly LinkedList<KeyValuePair<TKey, TValue>> _entries = new LinkedList<KeyValuePair<TKey, TValue>>();
        readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _byKey = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();

        public LRUCache(int nCapacity)
        {
            _nCapacity = nCapacity;
        }

        public int Count
        {
            get { return _entries.Count; }
        }

        /// <summary>The keys, the most recently used first.</summary>
        public ICollection<TKey> Keys
        {
            get { return _entries.Select(e => e.Key).ToList(); }
        }

        /// <summary>The values, the most recently used first.</summary>
        public ICollection<TValue> Values
        {
            get { return _entries.Select(e => e.Value).ToList(); }
        }

        public void Add(TKey key, TValue value)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (_byKey.TryGetValue(key, out node))
                _entries.Remove(node);
            _byKey[key] = _entries.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
            while (_entries.Count > _nCapacity)
            {
                _byKey.Remove(_entries.Last.Value.Key);
                _entries.RemoveLast();
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (!_byKey.TryGetValue(key, out node))
            {
                value = default(TValue);
                return false;
            }
            _entries.Remove(node);
            _entries.AddFirst(node);
            value = node.Value.Value;
            return true;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
