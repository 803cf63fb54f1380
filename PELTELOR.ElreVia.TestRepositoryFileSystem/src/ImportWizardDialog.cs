// Missing code of part 271 (the file-system test repository; not shipped with it), written for this build with only
// the members its callers use: the dialog that asks where an old repository is imported to.
using System;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
    public class ImportWizardDialog : Form
    {
        public ImportWizardDialog()
        {
            Text = "Import test repository";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3, AutoSize = true };
            table.Controls.Add(new Label { Text = "Source", AutoSize = true }, 0, 0);
            table.Controls.Add(_sourceTextBox, 1, 0);
            table.Controls.Add(new Label { Text = "Destination", AutoSize = true }, 0, 1);
            table.Controls.Add(_destinationTextBox, 1, 1);
            var browse = new Button { Text = "..." };
            browse.Click += _browseButton_Click;
            table.Controls.Add(browse, 2, 1);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            table.Controls.Add(buttons, 1, 2);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        /// <summary>The old repository's folder (shown, not edited).</summary>
        public string SourceLocation
        {
            get { return _sourceTextBox.Text; }
            set { _sourceTextBox.Text = value; }
        }

        /// <summary>The folder the new repository is created in.</summary>
        public string DestinationLocation
        {
            get { return _destinationTextBox.Text; }
            set { _destinationTextBox.Text = value; }
        }

        private void _browseButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                if (Directory.Exists(_destinationTextBox.Text))
                    folderDialog.SelectedPath = _destinationTextBox.Text;
                if (folderDialog.ShowDialog(this) == DialogResult.OK)
                    _destinationTextBox.Text = folderDialog.SelectedPath;
            }
        }

        readonly TextBox _sourceTextBox = new TextBox { ReadOnly = true, Width = 300 };
        readonly TextBox _destinationTextBox = new TextBox { Width = 300 };
    }
}
