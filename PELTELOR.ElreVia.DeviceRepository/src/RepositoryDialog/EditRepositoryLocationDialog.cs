// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the dialog that edits one repository location).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>Asks for the name and the folder of a repository location (a new one, or one to change).</summary>
    internal class EditRepositoryLocationDialog : Form
    {
        readonly TextBox _nameTextBox = new TextBox();
        readonly TextBox _locationTextBox = new TextBox();
        readonly Button _browseButton = new Button();
        readonly Button _okButton = new Button();
        readonly Button _cancelButton = new Button();

        public EditRepositoryLocationDialog()
        {
            Text = "Repository Location";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 120);

            var nameLabel = new Label { Text = Strings.InformationName + ":", Left = 8, Top = 12, Width = 80 };
            _nameTextBox.SetBounds(92, 8, 320, 20);
            var locationLabel = new Label { Text = Strings.ColumnLocation + ":", Left = 8, Top = 42, Width = 80 };
            _locationTextBox.SetBounds(92, 38, 288, 20);
            _browseButton.Text = "...";
            _browseButton.SetBounds(384, 37, 28, 22);
            _browseButton.Click += OnBrowseButtonClick;
            _okButton.Text = "OK";
            _okButton.SetBounds(256, 84, 75, 24);
            _okButton.Click += OnOkButtonClick;
            _cancelButton.Text = "Cancel";
            _cancelButton.SetBounds(337, 84, 75, 24);
            _cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            Controls.AddRange(new Control[] { nameLabel, _nameTextBox, locationLabel, _locationTextBox, _browseButton, _okButton, _cancelButton });
        }

        /// <summary>Shows the name and folder of the location to change; null for a new location.</summary>
        public void Initialize(IRepositorySource repository)
        {
            _nameTextBox.Text = repository != null ? repository.RepositoryName : string.Empty;
            _locationTextBox.Text = repository != null ? Common.NormalizePath(repository.LocationUrl) : string.Empty;
        }

        /// <summary>The name entered.</summary>
        public string ReposName
        {
            get { return _nameTextBox.Text.Trim(); }
        }

        /// <summary>The folder entered.</summary>
        public string ReposLocation
        {
            get { return _locationTextBox.Text.Trim(); }
        }

        void OnBrowseButtonClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = ReposLocation;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _locationTextBox.Text = dialog.SelectedPath;
            }
        }

        /// <summary>Closes the dialog when a name and a folder are given.</summary>
        void OnOkButtonClick(object sender, EventArgs e)
        {
            if (ReposName.Length == 0)
            {
                _nameTextBox.Focus();
                return;
            }
            if (ReposLocation.Length == 0)
            {
                _locationTextBox.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
