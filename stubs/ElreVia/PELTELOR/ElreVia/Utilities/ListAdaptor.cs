// Stand-in of the host (IDE core) type ListAdaptor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A typed view of an untyped list: reads and writes go to the list.</summary>
    public class ListAdaptor<T> : IList<T>
    {
        readonly IList _list;

        public ListAdaptor(IList list)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            _list = list;
        }

        public T this[int index]
        {
            get { return (T)_list[index]; }
            set { _list[index] = value; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return _list.IsReadOnly; }
        }

        public void Add(T item)
        {
            _list.Add(item);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(T item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int IndexOf(T item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _list.Insert(index, item);
        }

        public bool Remove(T item)
        {
            int index = _list.IndexOf(item);
            if (index < 0)
                return false;
            _list.RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (object item in _list)
                yield return (T)item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
