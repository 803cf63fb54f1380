// Part 185's own code that was not shipped, written for this build: the dialog of the "project compare" command.
using System;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Asks what to compare the primary project with: a project file, or a project in a source control repository
    /// (host, port, location), and what the comparison ignores. It starts with the choices stored last time and stores
    /// them again when closed with OK; OK is only taken when the choice is complete.
    /// </summary>
    internal class ProjectCompareDialog : Form
    {
        readonly RadioButton _fileRadioButton;
        readonly RadioButton _sourceControlRadioButton;
        readonly TextBox _fileLocationTextBox;
        readonly Button _browseButton;
        readonly TextBox _hostTextBox;
        readonly TextBox _portTextBox;
        readonly TextBox _locationTextBox;
        readonly CheckBox _ignoreWhitespaceCheckBox;
        readonly CheckBox _ignoreCommentsCheckBox;
        readonly CheckBox _ignorePropertiesCheckBox;

        internal ProjectCompareDialog()
        {
            Text = Properties.Resources.CompareProject;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(460, 290);

            _fileRadioButton = new RadioButton { Text = Properties.Resources.CompareProject, Left = 12, Top = 12, Width = 430 };
            _fileLocationTextBox = new TextBox { Left = 30, Top = 38, Width = 330 };
            _browseButton = new Button { Text = "...", Left = 366, Top = 37, Width = 80 };
            _browseButton.Click += OnBrowse;
            _sourceControlRadioButton = new RadioButton { Text = "Source control", Left = 12, Top = 70, Width = 430 };
            _hostTextBox = new TextBox { Left = 30, Top = 96, Width = 200 };
            _portTextBox = new TextBox { Left = 236, Top = 96, Width = 60 };
            _locationTextBox = new TextBox { Left = 30, Top = 124, Width = 416 };
            _ignoreWhitespaceCheckBox = new CheckBox { Text = Properties.Resources.IgnoreWhitespace, Left = 12, Top = 160, Width = 430 };
            _ignoreCommentsCheckBox = new CheckBox { Text = Properties.Resources.IgnoreComments, Left = 12, Top = 184, Width = 430 };
            _ignorePropertiesCheckBox = new CheckBox { Text = Properties.Resources.IgnoreProperties, Left = 12, Top = 208, Width = 430 };
            var okButton = new Button { Text = "OK", Left = 290, Top = 250, Width = 75 };
            okButton.Click += OnOK;
            var cancelButton = new Button { Text = "Cancel", Left = 371, Top = 250, Width = 75, DialogResult = DialogResult.Cancel };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            _fileRadioButton.CheckedChanged += (s, e) => EnableFields();
            Controls.AddRange(new Control[] { _fileRadioButton, _fileLocationTextBox, _browseButton, _sourceControlRadioButton, _hostTextBox, _portTextBox, _locationTextBox,
                _ignoreWhitespaceCheckBox, _ignoreCommentsCheckBox, _ignorePropertiesCheckBox, okButton, cancelButton });

            _fileRadioButton.Checked = OptionsHelper.ProjectOnDisk;
            _sourceControlRadioButton.Checked = !OptionsHelper.ProjectOnDisk;
            _fileLocationTextBox.Text = OptionsHelper.FileLocation;
            _ignoreWhitespaceCheckBox.Checked = OptionsHelper.IgnoreWhitespace;
            _ignoreCommentsCheckBox.Checked = OptionsHelper.IgnoreComments;
            _ignorePropertiesCheckBox.Checked = OptionsHelper.IgnoreProperties;
            EnableFields();
        }

        /// <summary>Compare with a project file (else with a source control project).</summary>
        internal bool ProjectOnDisk => _fileRadioButton.Checked;

        internal string FileLocation => _fileLocationTextBox.Text.Trim();

        internal string SCHost => _hostTextBox.Text.Trim();

        internal int SCPort
        {
            get
            {
                int nPort;
                return int.TryParse(_portTextBox.Text.Trim(), out nPort) ? nPort : 0;
            }
        }

        internal string SCLocation => _locationTextBox.Text.Trim();

        internal bool IgnoreWhitespace => _ignoreWhitespaceCheckBox.Checked;

        internal bool IgnoreComments => _ignoreCommentsCheckBox.Checked;

        internal bool IgnoreProperties => _ignorePropertiesCheckBox.Checked;

        void EnableFields()
        {
            _fileLocationTextBox.Enabled = _browseButton.Enabled = ProjectOnDisk;
            _hostTextBox.Enabled = _portTextBox.Enabled = _locationTextBox.Enabled = !ProjectOnDisk;
        }

        void OnBrowse(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { FileName = FileLocation, Filter = "*.project|*.project|*.*|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _fileLocationTextBox.Text = dialog.FileName;
            }
        }

        /// <summary>The reason the choice is not complete, or null.</summary>
        internal string CheckChoice(out Control control)
        {
            if (ProjectOnDisk)
            {
                control = _fileLocationTextBox;
                if (FileLocation.Length == 0)
                    return Properties.Resources.ProjectLocationRequired;
                if (!File.Exists(FileLocation))
                    return Properties.Resources.ProjectDoesNotExist;
                return null;
            }
            control = _hostTextBox;
            if (SCHost.Length == 0)
                return Properties.Resources.HostRequired;
            control = _portTextBox;
            if (_portTextBox.Text.Trim().Length == 0)
                return Properties.Resources.PortRequired;
            int nPort;
            if (!int.TryParse(_portTextBox.Text.Trim(), out nPort) || nPort <= 0 || nPort > 65535)
                return Properties.Resources.PortInvalid;
            control = _locationTextBox;
            if (SCLocation.Length == 0)
                return Properties.Resources.SCLocationRequired;
            return null;
        }

        void OnOK(object sender, EventArgs e)
        {
            Control control;
            string stError = CheckChoice(out control);
            if (stError != null)
            {
                APEnvironment.Engine.MessageService.Error(stError);
                control.Focus();
                return;
            }
            OptionsHelper.ProjectOnDisk = ProjectOnDisk;
            OptionsHelper.FileLocation = FileLocation;
            OptionsHelper.IgnoreWhitespace = IgnoreWhitespace;
            OptionsHelper.IgnoreComments = IgnoreComments;
            OptionsHelper.IgnoreProperties = IgnoreProperties;
            DialogResult = DialogResult.OK;
        }
    }
}
