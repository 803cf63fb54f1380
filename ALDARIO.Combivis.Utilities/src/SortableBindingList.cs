// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 127: a binding list that a grid can sort by a column.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>A binding list that sorts its items by a property when the bound grid asks for it.</summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        bool _isSorted;
        PropertyDescriptor _sortProperty;
        ListSortDirection _sortDirection;

        public SortableBindingList(IEnumerable<T> items)
            : base(items.ToList())
        {
        }

        protected override bool SupportsSortingCore => true;

        protected override bool IsSortedCore => _isSorted;

        protected override PropertyDescriptor SortPropertyCore => _sortProperty;

        protected override ListSortDirection SortDirectionCore => _sortDirection;

        /// <summary>Sorts by the property's values (compared as IComparable, null first), keeping the order of equal items.</summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            Comparer<object> comparer = Comparer<object>.Create((a, b) => a == null ? (b == null ? 0 : -1) : b == null ? 1 : a is System.IComparable ? ((System.IComparable)a).CompareTo(b) : string.CompareOrdinal(a.ToString(), b.ToString()));
            List<T> sorted = direction == ListSortDirection.Ascending
                ? Items.OrderBy(item => prop.GetValue(item), comparer).ToList()
                : Items.OrderByDescending(item => prop.GetValue(item), comparer).ToList();
            Items.Clear();
            foreach (T item in sorted)
                Items.Add(item);
            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
        }
    }
}
