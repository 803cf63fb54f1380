// Stand-in half of the host's IEC text editor plug-in (type OptionControl): compiled into part 178 beside its files,
// a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// The page of the text editor options (shown by <see cref="OptionEditor"/>): tab and indent size,
    /// spaces for tabs and the auto-indent mode, read from and saved to <see cref="OptionsHelper"/>.
    /// </summary>
    internal class OptionControl : UserControl
    {
        readonly NumericUpDown _tabSizeUpDown = new NumericUpDown { Name = "_tabSizeUpDown", Minimum = 1, Maximum = 16 };
        readonly NumericUpDown _indentSizeUpDown = new NumericUpDown { Name = "_indentSizeUpDown", Minimum = 1, Maximum = 16 };
        readonly CheckBox _noTabsCheckBox = new CheckBox { Name = "_noTabsCheckBox", Text = "Replace tabs with spaces", AutoSize = true };
        readonly ComboBox _autoIndentComboBox = new ComboBox { Name = "_autoIndentComboBox", DropDownStyle = ComboBoxStyle.DropDownList };

        public OptionControl()
        {
            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            panel.Controls.Add(new Label { Text = "Tab width", AutoSize = true });
            panel.Controls.Add(_tabSizeUpDown);
            panel.Controls.Add(new Label { Text = "Indent width", AutoSize = true });
            panel.Controls.Add(_indentSizeUpDown);
            panel.Controls.Add(new Label { Text = "Auto indent", AutoSize = true });
            panel.Controls.Add(_autoIndentComboBox);
            panel.Controls.Add(_noTabsCheckBox);
            Controls.Add(panel);

            foreach (AutoIndent autoIndent in Enum.GetValues(typeof(AutoIndent)))
                _autoIndentComboBox.Items.Add(autoIndent);
            _tabSizeUpDown.Value = Math.Max(_tabSizeUpDown.Minimum, Math.Min(_tabSizeUpDown.Maximum, OptionsHelper.TabSize));
            _indentSizeUpDown.Value = Math.Max(_indentSizeUpDown.Minimum, Math.Min(_indentSizeUpDown.Maximum, OptionsHelper.IndentSize));
            _noTabsCheckBox.Checked = OptionsHelper.NoTabs;
            _autoIndentComboBox.SelectedItem = OptionsHelper.AutoIndent;
        }

        /// <summary>Saves the page's values to the options.</summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            OptionsHelper.TabSize = (int)_tabSizeUpDown.Value;
            OptionsHelper.IndentSize = (int)_indentSizeUpDown.Value;
            OptionsHelper.NoTabs = _noTabsCheckBox.Checked;
            if (_autoIndentComboBox.SelectedItem is AutoIndent)
                OptionsHelper.AutoIndent = (AutoIndent)_autoIndentComboBox.SelectedItem;
            return true;
        }
    }
}
