// Written for this build (family code, from its callers in 091's parameter-list editor): the ring of requests read again and again while values are watched online.
using System.Collections;
using System.Collections.Generic;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>A list handed out round-robin: GetNextItem returns the items in turn and starts again after the last.</summary>
    public class ContinousReadingRingList<T> : IEnumerable<T> where T : class
    {
        private readonly List<T> _items = new List<T>();
        private int _next;

        public int Count { get { return _items.Count; } }

        public void Add(T item) { _items.Add(item); }

        public void AddRange(IEnumerable<T> items) { _items.AddRange(items); }

        public bool Contains(object item) { return item is T t && _items.Contains(t); }

        public void Clear() { _items.Clear(); _next = 0; }

        /// <summary>The next item in turn, or null when the list is empty.</summary>
        public T GetNextItem()
        {
            if (_items.Count == 0) return null;
            if (_next >= _items.Count) _next = 0;
            return _items[_next++];
        }

        public IEnumerator<T> GetEnumerator() { return _items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
