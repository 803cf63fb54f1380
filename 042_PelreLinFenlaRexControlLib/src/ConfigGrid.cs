// Missing vendor code (PelreLin.FenlaRex.ControlLib), written for this project: the configuration grid control
// (a data grid in a user control). Other parts place it in XAML under this part's assembly, so it is compiled
// with the part. Only what callers use: the inner data grid, the view of its rows (refreshed by 038's containers),
// the search over the row properties marked [CanSearch(true)] and the filter of a column by its selected values.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// A user control that shows its data in a data grid.
    /// </summary>
    public class ConfigGrid : UserControl
    {
        internal DataGrid dg;

        string _searchText = string.Empty;
        readonly Dictionary<string, IList<string>> _columnFilters = new Dictionary<string, IList<string>>();

        public ConfigGrid()
        {
            dg = new DataGrid();
            Content = dg;
        }

        /// <summary>The view of the grid's rows (null before the grid has rows bound).</summary>
        public ICollectionView ViewSource
        {
            get
            {
                if (dg.ItemsSource == null)
                    return null;
                ICollectionView view = CollectionViewSource.GetDefaultView(dg.ItemsSource);
                if (view != null && view.Filter == null)
                    view.Filter = Accepts;
                return view;
            }
        }

        /// <summary>Shows only the rows whose value in the column (the row property of that name) is one of the selected values.</summary>
        public void SetFilterSelectedItems(string columnName, IList<string> selectedItems)
        {
            if (string.IsNullOrEmpty(columnName))
                return;
            if (selectedItems == null)
                _columnFilters.Remove(columnName);
            else
                _columnFilters[columnName] = selectedItems;
            ViewSource?.Refresh();
        }

        /// <summary>Shows only the rows with a searchable property that holds the text (case ignored); all rows for none.</summary>
        public void SetSearchText(string searchText)
        {
            _searchText = searchText ?? string.Empty;
            ViewSource?.Refresh();
        }

        bool Accepts(object row)
        {
            if (row == null)
                return false;
            foreach (KeyValuePair<string, IList<string>> filter in _columnFilters)
            {
                PropertyInfo property = row.GetType().GetProperty(filter.Key);
                string value = property == null ? null : Convert.ToString(property.GetValue(row, null), CultureInfo.InvariantCulture);
                if (property != null && !filter.Value.Contains(value))
                    return false;
            }
            if (_searchText.Length == 0)
                return true;
            return row.GetType().GetProperties()
                .Where(p => p.GetCustomAttributes(typeof(CanSearchAttribute), true).OfType<CanSearchAttribute>().Any(a => a.Value))
                .Select(p => Convert.ToString(p.GetValue(row, null), CultureInfo.InvariantCulture))
                .Any(text => text != null && text.IndexOf(_searchText, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
