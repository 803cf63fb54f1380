// Missing code of part 256 (not shipped with it): the same selection dialog the test drivers share (264 has its own copy),
// written for this build with only the members its callers use.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
    /// <summary>A dialog that offers a list of names (components, categories) and returns the one chosen.</summary>
    internal class DialogSelectComponent : Form
    {
        private readonly ListBox _listBox = new ListBox { Dock = DockStyle.Fill };

        public DialogSelectComponent()
        {
            Text = "Select";
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_listBox);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            _listBox.DoubleClick += (s, e) => { if (_listBox.SelectedItem != null) { DialogResult = DialogResult.OK; } };
        }

        /// <summary>The names offered, in the given order.</summary>
        public void FillList(IEnumerable<string> names)
        {
            _listBox.Items.Clear();
            foreach (string stName in names)
                _listBox.Items.Add(stName);
        }

        /// <summary>The chosen name, or an empty string.</summary>
        public string Selection => _listBox.SelectedItem as string ?? string.Empty;
    }
}
