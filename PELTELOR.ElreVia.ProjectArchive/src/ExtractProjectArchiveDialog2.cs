// Written for this build from its caller (ProjectArchiveService.SelectArchiveContentsToExtract): the dialog that chooses
// what is extracted from a project archive and where (the part's dialog was not shipped).
namespace PELTELOR.ElreVia.ProjectArchive
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.ProjectArchive.Properties;

    /// <summary>
    /// Shows the archive's comment and lets the user choose the project file's target path, the items and the
    /// additional files (all checked) with their target folder, and, with the advanced settings, the device and
    /// library repository paths.
    /// </summary>
    class ExtractProjectArchiveDialog2 : Form
    {
        readonly CheckBox _chkProjectFile = new CheckBox { Text = Resources.ProjectFileCategory, Checked = true, AutoSize = true };
        readonly TextBox _txtProjectFilePath = new TextBox { Dock = DockStyle.Fill };
        readonly CheckedListBox _lstItems = new CheckedListBox { CheckOnClick = true, Dock = DockStyle.Fill };
        readonly CheckedListBox _lstAdditionalFiles = new CheckedListBox { CheckOnClick = true, Dock = DockStyle.Fill };
        readonly TextBox _txtAdditionalFilesFolder = new TextBox { Dock = DockStyle.Fill };
        readonly TextBox _txtComment = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill };
        readonly Label _lblDeviceRepository = new Label { Text = Resources.DeviceRepositoryPath, AutoSize = true };
        readonly TextBox _txtDeviceRepositoryPath = new TextBox { Dock = DockStyle.Fill };
        readonly Label _lblLibraryRepository = new Label { Text = Resources.LibraryRepositoryPath, AutoSize = true };
        readonly TextBox _txtLibraryRepositoryPath = new TextBox { Dock = DockStyle.Fill };
        bool _bShowAdvancedSettings;

        public ExtractProjectArchiveDialog2()
        {
            Text = Resources.ExtractArchiveTitle;
            Width = 520;
            Height = 600;
            var btnOK = new Button { Text = Resources.OK, DialogResult = DialogResult.OK, AutoSize = true };
            var btnCancel = new Button { Text = Resources.Cancel, DialogResult = DialogResult.Cancel, AutoSize = true };
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            _chkProjectFile.CheckedChanged += (sender, e) => _txtProjectFilePath.Enabled = _chkProjectFile.Checked;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1 };
            layout.Controls.Add(_txtComment);
            layout.Controls.Add(_chkProjectFile);
            layout.Controls.Add(_txtProjectFilePath);
            layout.Controls.Add(_lstItems);
            layout.Controls.Add(_lstAdditionalFiles);
            layout.Controls.Add(new Label { Text = Resources.AdditionalFilesFolder, AutoSize = true });
            layout.Controls.Add(_txtAdditionalFilesFolder);
            layout.Controls.Add(_lblDeviceRepository);
            layout.Controls.Add(_txtDeviceRepositoryPath);
            layout.Controls.Add(_lblLibraryRepository);
            layout.Controls.Add(_txtLibraryRepositoryPath);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            layout.Controls.Add(buttons);
            Controls.Add(layout);
        }

        /// <summary>
        /// The project file goes beside the archive file (or into the documents folder when there is none); the
        /// additional files go into a folder named after the project there.
        /// </summary>
        public void Initialize(string archiveFile, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, bool bShowAdvancedSettings)
        {
            string stFolder = !string.IsNullOrEmpty(archiveFile) ? Path.GetDirectoryName(Path.GetFullPath(archiveFile)) : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            _txtComment.Text = stComment ?? string.Empty;
            _chkProjectFile.Checked = _chkProjectFile.Enabled = stProjectName != null;
            _txtProjectFilePath.Text = stProjectName != null ? Path.Combine(stFolder, stProjectName) : string.Empty;
            _txtProjectFilePath.Enabled = stProjectName != null;
            _lstItems.Items.Clear();
            foreach (IProjectArchiveItem item in items ?? Enumerable.Empty<IProjectArchiveItem>())
                _lstItems.Items.Add(new SaveProjectArchiveDialog.ItemEntry(item), true);
            _lstAdditionalFiles.Items.Clear();
            foreach (string stFile in additionalFiles ?? Enumerable.Empty<string>())
                _lstAdditionalFiles.Items.Add(stFile, true);
            _txtAdditionalFilesFolder.Text = Path.Combine(stFolder, Path.GetFileNameWithoutExtension(stProjectName ?? "Additional Files"));
            _bShowAdvancedSettings = bShowAdvancedSettings;
            _lblDeviceRepository.Visible = _txtDeviceRepositoryPath.Visible = bShowAdvancedSettings;
            _lblLibraryRepository.Visible = _txtLibraryRepositoryPath.Visible = bShowAdvancedSettings;
        }

        /// <summary>The target path of the project file; null when it is not extracted.</summary>
        public string ProjectFilePathToExtract
        {
            get { return _chkProjectFile.Checked && !string.IsNullOrWhiteSpace(_txtProjectFilePath.Text) ? _txtProjectFilePath.Text : null; }
        }

        public IEnumerable<IProjectArchiveItem> ItemsToExtract
        {
            get { return _lstItems.CheckedItems.Cast<SaveProjectArchiveDialog.ItemEntry>().Select(entry => entry.Item).ToList(); }
        }

        /// <summary>Each checked file's path inside the archive mapped to its target path under the chosen folder.</summary>
        public IDictionary<string, string> AdditionalFilesToExtract
        {
            get
            {
                var files = new Dictionary<string, string>();
                foreach (string stFile in _lstAdditionalFiles.CheckedItems)
                    files[stFile] = Path.Combine(_txtAdditionalFilesFolder.Text, stFile.Replace('\\', Path.DirectorySeparatorChar));
                return files;
            }
        }

        /// <summary>The chosen device repository path; null without the advanced settings or when left empty.</summary>
        public string DeviceRepositoryPath
        {
            get { return _bShowAdvancedSettings && !string.IsNullOrWhiteSpace(_txtDeviceRepositoryPath.Text) ? _txtDeviceRepositoryPath.Text : null; }
        }

        public string LibraryRepositoryPath
        {
            get { return _bShowAdvancedSettings && !string.IsNullOrWhiteSpace(_txtLibraryRepositoryPath.Text) ? _txtLibraryRepositoryPath.Text : null; }
        }
    }
}
