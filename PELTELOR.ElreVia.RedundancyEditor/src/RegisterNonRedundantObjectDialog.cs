// Written for this build: the dialog that names a default non-redundant object (a program or a global variable list) by name.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class RegisterNonRedundantObjectDialog : Form
    {
        private readonly TextBox _nameTextBox = new TextBox();
        private readonly ComboBox _typeComboBox = new ComboBox();

        public RegisterNonRedundantObjectDialog()
        {
            _typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _typeComboBox.Items.Add(ObjectType.Program);
            _typeComboBox.Items.Add(ObjectType.GlobalGVL);
            _typeComboBox.SelectedIndex = 0;
            _nameTextBox.Dock = DockStyle.Top;
            _typeComboBox.Dock = DockStyle.Top;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (s, e) => { if (ObjectName.Length > 0) DialogResult = DialogResult.OK; };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_typeComboBox);
            Controls.Add(_nameTextBox);
            Controls.Add(ok);
            Controls.Add(cancel);
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>The name entered (trimmed).</summary>
        public string ObjectName
        {
            get { return _nameTextBox.Text.Trim(); }
            set { _nameTextBox.Text = value ?? string.Empty; }
        }

        /// <summary>The kind chosen: program or global variable list.</summary>
        public ObjectType ObjectType
        {
            get { return (ObjectType)_typeComboBox.SelectedItem; }
            set { _typeComboBox.SelectedItem = value; }
        }
    }
}
