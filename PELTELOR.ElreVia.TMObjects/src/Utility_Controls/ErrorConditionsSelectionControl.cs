// Written for this build: the older object driver's choice of the error a step expects (not shipped with 266): a label and
// a list of the test case's error reasons.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMObjects.Utility_Controls
{
    public class ErrorConditionsSelectionControl : UserControl
    {
        readonly TableLayoutPanel _table = new TableLayoutPanel { ColumnCount = 2, RowCount = 1, Dock = DockStyle.Fill, AutoSize = true };
        readonly ComboBox _combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };

        public ErrorConditionsSelectionControl()
        {
            _table.Controls.Add(new Label { Text = "Expected result:", AutoSize = true }, 0, 0);
            _table.Controls.Add(_combo, 1, 0);
            Controls.Add(_table);
        }

        public TableLayoutPanel MainTable
        {
            get { return _table; }
        }

        public string[] PossibleErrorConditionKeys
        {
            get
            {
                string[] keys = new string[_combo.Items.Count];
                _combo.Items.CopyTo(keys, 0);
                return keys;
            }
            set
            {
                _combo.Items.Clear();
                _combo.Items.AddRange(value ?? new string[0]);
            }
        }

        /// <summary>The chosen reason; "" when none (a value that is not offered chooses none).</summary>
        public string SelectedErrorCondition
        {
            get { return _combo.SelectedItem as string ?? ""; }
            set { _combo.SelectedIndex = _combo.Items.IndexOf(value ?? ""); }
        }
    }
}
