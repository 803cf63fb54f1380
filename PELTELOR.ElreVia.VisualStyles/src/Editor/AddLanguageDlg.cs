// 283's own code that was not shipped, written for this build: asks for the name of a new language, and
// optionally a language whose texts it starts with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    internal class AddLanguageDlg : Form
    {
        readonly HashSet<string> _existingLanguages;
        readonly TextBox _nameBox = new TextBox();
        readonly ComboBox _copyFromBox = new ComboBox();
        readonly Button _okButton = new Button();

        internal AddLanguageDlg(IEnumerable<string> existingLanguages)
        {
            _existingLanguages = new HashSet<string>(existingLanguages);
            Text = Resources.Strings.AddLanguage;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            _copyFromBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _copyFromBox.Items.Add(string.Empty);
            _copyFromBox.Items.AddRange(_existingLanguages.OrderBy(l => l, StringComparer.Ordinal).ToArray());
            _copyFromBox.SelectedIndex = 0;
            _okButton.Text = "OK";
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Enabled = false;
            _nameBox.TextChanged += (s, e) => _okButton.Enabled = IsValidName(_nameBox.Text);
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { _nameBox, _copyFromBox, _okButton });
            Controls.Add(panel);
            AcceptButton = _okButton;
        }

        /// <summary>
        /// A name is taken when it is not empty and no language has it yet.
        /// </summary>
        bool IsValidName(string name)
        {
            return name.Trim().Length > 0 && !_existingLanguages.Contains(name.Trim());
        }

        internal string NewLanguageName
        {
            get { return _nameBox.Text.Trim(); }
            set { _nameBox.Text = value; }
        }

        /// <summary>
        /// Null when the new language starts empty.
        /// </summary>
        internal string OptionalCopyFromExisting
        {
            get
            {
                string selected = _copyFromBox.SelectedItem as string;
                return string.IsNullOrEmpty(selected) ? null : selected;
            }
        }
    }
}
