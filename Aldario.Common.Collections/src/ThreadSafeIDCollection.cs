// Missing vendor code (Aldario.Common.Collections), written for part 086: items under ids, served round robin.
using System.Collections.Generic;
using System.Linq;

namespace Aldario.Common.Collections
{
    /// <summary>
    /// Items under ids that the collection hands out (1, 2, 3, ...; an id is not given twice), safe
    /// to use from several threads. GetNextItem serves the items round robin in the order of their ids.
    /// </summary>
    public class ThreadSafeIDCollection<T> where T : class
    {
        readonly object _lock = new object();
        readonly SortedDictionary<int, T> _items = new SortedDictionary<int, T>();
        int _lastId;
        int _lastServedId;

        /// <summary>Adds the item; returns its id.</summary>
        public int AddItem(T item)
        {
            lock (_lock)
            {
                _items.Add(++_lastId, item);
                return _lastId;
            }
        }

        /// <summary>The item with the id, or null.</summary>
        public T GetItem(int id)
        {
            lock (_lock)
            {
                T item;
                return _items.TryGetValue(id, out item) ? item : null;
            }
        }

        public void RemoveItem(int id)
        {
            lock (_lock)
            {
                _items.Remove(id);
            }
        }

        public bool ExistsItem(int id)
        {
            lock (_lock)
            {
                return _items.ContainsKey(id);
            }
        }

        public bool HasItems()
        {
            lock (_lock)
            {
                return _items.Count > 0;
            }
        }

        /// <summary>The item after the one served last (after the last id: the first again); null when there is none.</summary>
        public T GetNextItem()
        {
            lock (_lock)
            {
                if (_items.Count == 0)
                    return null;
                KeyValuePair<int, T> next = _items.FirstOrDefault(kv => kv.Key > _lastServedId);
                if (next.Value == null)
                    next = _items.First();
                _lastServedId = next.Key;
                return next.Value;
            }
        }
    }
}
