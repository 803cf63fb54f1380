/*
 * Lists the performance counter categories that have an instance named like the current process,
 * and when a category is picked, fills the counter list with that category's counters for this
 * process instance. Picking a counter shows its type and help text in the read-only boxes. Host
 * pages read and write the choice as plain category and counter names through GetSelection and
 * SetSelection. Errors while querying counters are swallowed, so lists or fields simply stay
 * empty.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    #region class PerformanceCounterSelectionControl
    /// <summary>  
    /// Description of PerformanceCounterSelectionControl.  
    /// </summary>  
    public partial class PerformanceCounterSelectionControl : UserControl
    {
        #region constructors
        public PerformanceCounterSelectionControl()
        {
            InitializeComponent();
        }
        #endregion

        #region overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer the system-wide counter enumeration is skipped.
            if (DesignMode)
                return;

            try
            {
                // The match is exact, so a category is offered only if one of its instance names
                // equals this process name.
                string processName = Process.GetCurrentProcess().ProcessName;
                foreach (PerformanceCounterCategory category in PerformanceCounterCategory.GetCategories())
                {
                    // This inner catch drops only a category whose instances can't be read; the
                    // outer catch covers failure to list categories at all.
                    try
                    {
                        if (Array.IndexOf<string>(category.GetInstanceNames(), processName) >= 0)
                        {
                            _categoryComboBox.Items.Add(new CategoryComboBoxItem(category));
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region methods


        internal bool GetSelection(out string stCategory, out string stCounter)
        {
            stCategory = null;
            stCounter = null;
            // Either list without a selected item gives false with both names null, which the
            // pages report as a missing counter.
            if (!(_categoryComboBox.SelectedItem is CategoryComboBoxItem))
                return false;
            if (!(_counterComboBox.SelectedItem is CounterComboBoxItem))
                return false;
            stCategory = ((CategoryComboBoxItem)_categoryComboBox.SelectedItem).Name;
            stCounter = ((CounterComboBoxItem)_counterComboBox.SelectedItem).Name;
            return true;
        }
        internal void SetSelection(string stCategory, string stCounter)
        {
            // The category goes first because its SelectedIndexChanged rebuilds the counter list;
            // the counter can be selected only once that list holds an item the combo box finds
            // equal.
            _categoryComboBox.SelectedItem = new CategoryComboBoxItem(stCategory);
            _counterComboBox.SelectedItem = new CounterComboBoxItem(stCounter);
        }

        void _categoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing before the query means a failing category leaves no counters from the
            // previous one.
            _counterComboBox.Items.Clear();
            try
            {
                CategoryComboBoxItem item = _categoryComboBox.SelectedItem as CategoryComboBoxItem;
                PerformanceCounterCategory category = item != null ? item.Category : null;
                string processName = Process.GetCurrentProcess().ProcessName;
                if (category != null)
                {
                    foreach (PerformanceCounter counter in category.GetCounters(processName))
                    {
                        _counterComboBox.Items.Add(new CounterComboBoxItem(counter));
                    }
                }

                UpdateControlStates();
            }
            catch
            {
            }
        }

        void _counterComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        void UpdateControlStates()
        {
            try
            {
                // The fields are blanked first, so they stay empty when no counter is selected or
                // reading its properties throws.
                _typeTextBox.Text = string.Empty;
                _descriptionTextBox.Text = string.Empty;

                CounterComboBoxItem item = _counterComboBox.SelectedItem as CounterComboBoxItem;
                PerformanceCounter counter = item != null ? item.Counter : null;
                if (counter != null)
                {
                    _typeTextBox.Text = counter.CounterType.ToString();
                    _descriptionTextBox.Text = counter.CounterHelp;
                }
            }
            catch
            {
            }
        }
        #endregion
    }
    #endregion
}
