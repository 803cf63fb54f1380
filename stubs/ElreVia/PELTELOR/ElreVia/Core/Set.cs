// Stand-in of the host (IDE core) type Set: a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A set of distinct values in the order they were first added.</summary>
    public class Set<T> : IEnumerable<T>
    {
        readonly List<T> _items = new List<T>();
        readonly HashSet<T> _lookup = new HashSet<T>();

        public Set()
        {
        }

        public Set(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        public bool Contains(T item)
        {
            return _lookup.Contains(item);
        }

        /// <summary>Adds the value unless the set holds it already.</summary>
        public void Add(T item)
        {
            if (_lookup.Add(item))
                _items.Add(item);
        }

        public T[] ToArray()
        {
            return _items.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public void Clear()
        {
            _items.Clear();
            _lookup.Clear();
        }


        /// <summary>Removes the value; false if it was not in the set.</summary>
        public bool Remove(T item)
        {
            if (!_lookup.Remove(item))
                return false;
            _items.Remove(item);
            return true;
        }
    }
}
