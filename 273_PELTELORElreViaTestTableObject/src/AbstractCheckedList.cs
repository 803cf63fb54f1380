/*
 * Base for the test table's ordered element lists, which keep each element's Parent pointing at
 * the list that holds it. Every insertion path (Add, Insert, indexer set) rejects an item that
 * already has a parent and then sets its parent to this list. Every removal path clears the parent
 * again. Mutations call CheckWriteable first, and additions also run the optional AdditionChecker
 * hook. The elements are persisted and deep-copied through CheckedListElements, and AddChildren
 * and RemoveChildren register or unregister them with a TestTableObject.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.TestTableObject
{
    /// <summary>
    /// TPublic is the interface exposed through IList. TInternal is the concrete stored type, and
    /// it must implement IHasParent so SetParent can be called. Passing a TPublic that is not a
    /// TInternal throws InvalidCastException at the cast.
    /// </summary>
    public abstract class AbstractCheckedList<TPublic, TInternal>
        : TestTableElement, IList<TPublic>, IHasChildren
        where TPublic : class, ITestTableElement
        where TInternal : class, TPublic, IHasParent
    {
        readonly List<TInternal> _elements = new List<TInternal>();
        /// <summary>
        /// Optional hook run before every addition. It returns nothing, so it can stop an addition
        /// only by throwing.
        /// </summary>
        internal Action AdditionChecker;

        #region CheckedListElements

        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("CheckedListElements")]
        [StorageDefaultValueEmptyCollection]
        internal List<TInternal> CheckedListElements { get { return _elements; } set { Clear(); foreach (TInternal e in value) Add(e); } }
        #endregion

        #region Implementation
        private void CheckAddable()
        {
            // The hook runs before CheckWriteable, so it fires even when the list is not
            // writeable.
            if (AdditionChecker != null)
                AdditionChecker();
            CheckWriteable();
        }
        #endregion

        #region list implementation
        public int IndexOf(TPublic item)
        {
            // Items owned by another list, or by no list, return -1 without a search or a cast.
            if (item.Parent != this)
                return -1;
            return _elements.IndexOf((TInternal)item);
        }

        public void Insert(int index, TPublic item)
        {
            CheckAddable();
            // This parent check runs after CheckAddable, so the hook and the write check fire even
            // for an item that is then rejected.
            if (item.Parent != null)
                throw new InvalidOperationException(Strings.ItemAlreadyHasAParent);
            TInternal i = (TInternal)item;
            _elements.Insert(index, i);
            // The parent is set only after the insert succeeds. An out-of-range index throws
            // before the item is adopted.
            i.SetParent(this);
        }

        public void RemoveAt(int index)
        {
            CheckWriteable();
            TInternal i = _elements[index];
            _elements.RemoveAt(index);
            i.SetParent(null);
        }

        public TPublic this[int index]
        {
            get
            {
                return (TPublic)_elements[index];
            }
            set
            {
                CheckWriteable();
                // Re-assigning an item to its own slot throws as well, because its parent is
                // already this list.
                if (value.Parent != null)
                    throw new InvalidOperationException(Strings.ItemAlreadyHasAParent);

                TInternal oldItem = _elements[index];
                TInternal newItem = (TInternal)value;

                // The old item is orphaned and the new one adopted only after the slot is
                // replaced.
                _elements[index] = newItem;
                oldItem.SetParent(null);
                newItem.SetParent(this);
            }
        }

        public void Add(TPublic item)
        {
            CheckAddable();
            if (item.Parent != null)
                throw new InvalidOperationException(Strings.ItemAlreadyHasAParent);
            TInternal i = (TInternal)item;
            _elements.Add(i);
            i.SetParent(this);
        }

        public void Clear()
        {
            CheckWriteable();
            // Parents are cleared before the backing list is emptied, so no removed element keeps
            // pointing at this list.
            foreach (TInternal i in _elements)
                i.SetParent(null);
            _elements.Clear();
        }

        public bool Contains(TPublic item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(TPublic[] array, int arrayIndex)
        {
            // Elements are copied in list order starting at arrayIndex. For example, three
            // elements with arrayIndex 2 fill array[2], array[3] and array[4].
            for (int i = 0; i < _elements.Count; i++)
                array[arrayIndex + i] = _elements[i];
        }

        public int Count
        {
            get { return _elements.Count; }
        }

        public bool IsReadOnly
        {
            get { return !IsWriteable; }
        }

        public bool Remove(TPublic item)
        {
            CheckWriteable();
            // CheckWriteable runs before the ownership test, so a read-only list throws even for
            // an item it does not hold. A writeable list returns false and changes nothing.
            if (item.Parent == this)
            {
                TInternal i = (TInternal)item;
                int idx = _elements.IndexOf(i);
                Trace.Assert(idx >= 0, "parent mismatch");
                _elements.RemoveAt(idx);
                i.SetParent(null);
                return idx >= 0;
            }
            else
                return false;
        }

        public IEnumerator<TPublic> GetEnumerator()
        {
            return _elements.OfType<TPublic>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator walks the backing list directly, without the OfType step.
            return _elements.GetEnumerator();
        }

        #endregion

        #region IHasChildren Members

        public void AddChildren(TestTableObject table)
        {
            // Registers each directly contained element with the table, in list order.
            foreach (var c in _elements)
                table.AddElement(c);
        }

        public void RemoveChildren(TestTableObject table)
        {
            foreach (var c in _elements)
                table.RemoveElement(c);
        }

        #endregion
    }
}
