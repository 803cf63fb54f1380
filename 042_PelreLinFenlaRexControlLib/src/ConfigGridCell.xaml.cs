/*
 * Edits one configuration value inside a DataGrid cell, showing either a free-text box or a
 * drop-down list depending on what is bound to Data. DataChangedCallback routes each new Data
 * value: an object of exactly type EnumDataSource switches to the combo box, and anything else,
 * null included, switches to the text box. Edits flow back the other way. Losing focus in the text
 * box or closing the drop-down writes Data, with a list key written as an invariant-culture
 * number, and then commits the enclosing DataGrid row. Mode and showsListLabel carry state between
 * these calls, so a key chosen in the list can be shown as its label after the cell returns to
 * text mode.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.FenlaRex.ControlLib
{
    public partial class ConfigGridCell : UserControl
    {
        /// <summary>
        /// Data binds two-way by default, so text or keys written here reach the bound source
        /// without an explicit binding mode.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Object), typeof(ConfigGridCell), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, PropertyChangedCallback = DataChangedCallback });


        public ConfigGridCell()
        {
            InitializeComponent();

        }

        public Object Data {
            get { return GetValue(DataProperty); }
            set
            {
                // Writes only when the new value differs, so the edit handlers assigning the
                // current value do not reach SetValue.
                if (!Object.Equals(this.Data, value)) this.SetValue(DataProperty, value);
            }
        }

        // True while the text box shows the label of a key from the list left behind.
        private bool showsListLabel;

        /// <summary>
        /// Changed only by ChangeToTextMode and ChangeToSeletionMode, and holds the enum's default
        /// value until one of them runs.
        /// </summary>
        public ConfigGridCellMode Mode
        {
            get;
            private set;
        }

        public static void DataChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // Returns at once for any other dependency object.
            if (!(d is ConfigGridCell gridviewtextcell)) return;
            var value = e.NewValue;
            switch (value)
            {
                case null:
                    gridviewtextcell.ChangeToTextMode(value);
                    break;
                // Switch to selection mode
                case EnumDataSource _ when value.GetType() == typeof(EnumDataSource):
                    // The exact-type test sends subclasses of EnumDataSource to the default
                    // branch, which shows them as text.
                    gridviewtextcell.ChangeToSeletionMode(value);
                    break;
                default:
                    // Switch to Read/Write
                    gridviewtextcell.ChangeToTextMode(value);
                    break;
            }
        }

        private void Editbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.showsListLabel && this.comboBox.ItemsSource != null)
            {
                var dictionary = this.comboBox.ItemsSource as Dictionary<int, string>;
                // Maps the shown label back to its key: "High" in {1:"Low", 2:"High"} gives "2". A
                // label not in the list yields the default pair, so Data becomes "0", and a source
                // that is not a Dictionary<int, string> gives null.
                Data = dictionary?.FirstOrDefault(data => data.Value == this.editBox.Text).Key.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                Data = this.editBox.Text;
            }
            // The row commit comes after Data is set so that the grid commits the new value.
            CommitDataGrid();


        }

        private void OnDeleteKeyUp(object sender, KeyEventArgs e)
        {
            if (sender is TextBox box && e.Key == Key.Delete)
            {
                // Removes only the selected text and marks the key handled, so other handlers do
                // not act on it.
                box.SelectedText = string.Empty;
                e.Handled = true;
            }
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // Closing without a selected pair leaves Data unchanged and commits nothing.
            if (!(this.comboBox.SelectedItem is KeyValuePair<int, string> selected)) return;
            Data = selected.Key.ToString(CultureInfo.InvariantCulture);
            CommitDataGrid();
        }

        private void CommitDataGrid()
        {
           
            // Does nothing when no DataGrid ancestor is found.
            this.GetParentOfType<DataGrid>()?.CommitEdit(DataGridEditingUnit.Row, true);
        }



        private void ChangeToTextMode(object data)
        {
            this.editBox.Visibility = Visibility.Visible;
            this.comboBox.Visibility = Visibility.Collapsed;
            // Read before Mode is overwritten on the next line, because otherwise a switch back
            // from the drop-down could not be detected.
            var wasSelection = this.Mode == ConfigGridCellMode.Selection;
            this.Mode = ConfigGridCellMode.Text;
            this.showsListLabel = false;
            if (data == null)
            {
                this.editBox.Focus();
                this.editBox.Text = string.Empty;
                this.editBox.CaretIndex = this.editBox.Text.Length;
                return;
            }

            // Keeps the current text and caret when the box already shows this value.
            if (data.ToString() == this.editBox.Text && !string.IsNullOrEmpty(this.editBox.Text))
            {
                this.editBox.Focus();
                return;
            }
            this.editBox.Focus();
            if (string.IsNullOrEmpty(data.ToString()))
            {
                this.editBox.Text = string.Empty;
                this.editBox.CaretIndex = this.editBox.Text.Length;
                return;
            }

            // When leaving the drop-down, a numeric value is looked up as a key in the old list
            // and its label is shown. Non-numeric values, or keys not in the list, show
            // empty text.
            if (wasSelection)
            {
                // With ItemsSource {1:"Low", 2:"High"}, data "2" shows "High", while data "abc" or
                // "7" shows "". Setting showsListLabel then makes Editbox_LostFocus translate the
                // label back to a key.
                this.editBox.Text = int.TryParse(data.ToString(), out int index) && this.comboBox.ItemsSource is Dictionary<int, string> labels && labels.TryGetValue(index, out string label) ? label : "";
                this.showsListLabel = true;
            }
            else
            {
                this.editBox.Text = data.ToString();
            }
            this.editBox.CaretIndex = this.editBox.Text.Length;
        }

        private void ChangeToSeletionMode(object data)
        {
            // An EnumDataSource arriving while already in selection mode returns here, so the
            // earlier items and selection stay.
            if (this.Mode == ConfigGridCellMode.Selection) return;
            this.editBox.Visibility = Visibility.Collapsed;
            this.comboBox.Visibility = Visibility.Visible;

            if (data is EnumDataSource datatSource)
            {
                this.comboBox.ItemsSource = datatSource.DataSource;
                this.comboBox.DisplayMemberPath = "Value";
                // SelectedIndex is matched against dictionary keys, not positions, and -1 leaves
                // the combo selection untouched.
                if (datatSource.SelectedIndex != -1)
                    this.comboBox.SelectedItem = datatSource.DataSource.FirstOrDefault((d) => d.Key == datatSource.SelectedIndex);
            }
            this.Mode = ConfigGridCellMode.Selection;
        }
        public TextBox TextboxControl {
            get
            {
                return this.editBox;
            }
        }

        public ComboBox ComboBoxControl {
            get
            {
                return this.comboBox;
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // UI automation sees this cell through ConfigGridCellAutomationPeer.
            return new ConfigGridCellAutomationPeer(this);
        }
    }
}
