/*
 * Adds bulk insert and remove to an ObservableCollection by changing the underlying list directly,
 * then raising a single Reset notification plus Count and Item[] property changes instead of one
 * event per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RALLAVIK.CommonUtilities
{
    public class ObservableCollectionAdv<T> : ObservableCollection<T>
    {
        public void RemoveRange(int index, int count)
        {
            // CheckReentrancy refuses a change made from inside a CollectionChanged handler while
            // other handlers are attached.
            CheckReentrancy();
            (Items as List<T>).RemoveRange(index, count);
            OnReset();
        }

        public void InsertRange(int index, IEnumerable<T> collection)
        {
            CheckReentrancy();
            (Items as List<T>).InsertRange(index, collection);
            OnReset();
        }

        private void OnReset()
        {
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");

            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs
            (System.Collections.Specialized.NotifyCollectionChangedAction.Reset));

        }

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
