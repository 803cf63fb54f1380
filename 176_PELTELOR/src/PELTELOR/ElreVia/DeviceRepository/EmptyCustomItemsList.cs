/*
 * EmptyCustomItemsList is a read-only ICustomItemList that never holds anything. Count is 0,
 * IndexOf gives -1, Contains gives false, CopyTo does nothing and enumeration yields no items.
 * Each mutating member throws InvalidOperationException, and both indexers throw because no index
 * is valid. Connector.CustomItems returns it when no matching connector is found, so callers get a
 * list instead of null.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
    public class EmptyCustomItemsList : ICustomItemList
    {
        #region ICustomItemList Members

        public void RemoveAt(int index)
        {
            throw new InvalidOperationException("Collection is readonly");
        }

        #region IList implementation
        public ICustomItem this[int nIndex]
        {
            // No index is valid in an empty list, so every read throws.
            get { throw new IndexOutOfRangeException(); }
        }

        #endregion

        #endregion

        #region ICustomItemList Members


        public bool IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region IList Members

        public int Add(object value)
        {
            throw new InvalidOperationException("Collection is readonly");
        }

        public int IndexOf(object value)
        {
            return -1;
        }

        object IList.this[int nIndex]
        {
            get
            {
                // Delegates to the typed indexer, so reads throw IndexOutOfRangeException.
                return this[nIndex];
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public void Insert(int index, object value)
        {
            throw new InvalidOperationException("Collection is readonly");
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public void Remove(object value)
        {
            throw new InvalidOperationException("Collection is readonly");
        }

        #endregion

        #region ICollection Members

        public bool Contains(object value)
        {
            return false;
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return 0; }
        }

        public void CopyTo(Array array, int index)
        {
        }

        public object SyncRoot
        {
            // The instance itself serves as the lock object.
            get { return this; }
        }

        #endregion

        public void Clear()
        {
            throw new InvalidOperationException("Collection is readonly");
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // An enumerator over a new empty array, which finishes at once.
            return new ICustomItem[] { }.GetEnumerator();
        }
    }
}
