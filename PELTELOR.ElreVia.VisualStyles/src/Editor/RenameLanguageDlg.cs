// 283's own code that was not shipped, written for this build: asks for the new name of a language.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    internal class RenameLanguageDlg : Form
    {
        readonly HashSet<string> _existingLanguages;
        readonly TextBox _nameBox = new TextBox();
        readonly Button _okButton = new Button();

        internal RenameLanguageDlg(string currentName, IEnumerable<string> existingLanguages)
        {
            _existingLanguages = new HashSet<string>(existingLanguages);
            Text = Resources.Strings.RenameLanguage;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            _okButton.Text = "OK";
            _okButton.DialogResult = DialogResult.OK;
            _nameBox.TextChanged += (s, e) => _okButton.Enabled = _nameBox.Text.Trim().Length > 0 && !_existingLanguages.Contains(_nameBox.Text.Trim());
            _nameBox.Text = currentName;
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { _nameBox, _okButton });
            Controls.Add(panel);
            AcceptButton = _okButton;
        }

        internal string NewName
        {
            get { return _nameBox.Text.Trim(); }
        }
    }
}
