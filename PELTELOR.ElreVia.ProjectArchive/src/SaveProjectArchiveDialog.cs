// Written for this build from its caller (ProjectArchiveService.SelectArchiveContentsToSave): the dialog that chooses
// what a new project archive holds (the part's dialog was not shipped).
namespace PELTELOR.ElreVia.ProjectArchive
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.ProjectArchive.Properties;

    /// <summary>
    /// Lists the project file and every item that the loaded archive categories offer for the project (all checked),
    /// the additional files, a comment, the archive file and whether to send it by mail.
    /// </summary>
    class SaveProjectArchiveDialog : Form
    {
        readonly CheckBox _chkProjectFile = new CheckBox { Text = Resources.ProjectFileCategory, Checked = true, AutoSize = true };
        readonly CheckedListBox _lstItems = new CheckedListBox { CheckOnClick = true, Dock = DockStyle.Fill };
        readonly ListBox _lstAdditionalFiles = new ListBox { Dock = DockStyle.Fill };
        readonly TextBox _txtComment = new TextBox { Multiline = true, Dock = DockStyle.Fill };
        readonly TextBox _txtArchiveFileName = new TextBox { Dock = DockStyle.Fill };
        readonly CheckBox _chkSendMail = new CheckBox { Text = Resources.SendMail, AutoSize = true };

        public SaveProjectArchiveDialog()
        {
            Text = Resources.SaveArchiveTitle;
            Width = 520;
            Height = 560;
            var btnAddFile = new Button { Text = Resources.AddFile, AutoSize = true };
            btnAddFile.Click += (sender, e) =>
            {
                using (var dlg = new OpenFileDialog { Multiselect = true })
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        _lstAdditionalFiles.Items.AddRange(dlg.FileNames);
            };
            var btnBrowse = new Button { Text = "...", AutoSize = true };
            btnBrowse.Click += (sender, e) =>
            {
                using (var dlg = new SaveFileDialog { Filter = Resources.ArchiveFileFilter, FileName = _txtArchiveFileName.Text })
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        _txtArchiveFileName.Text = dlg.FileName;
            };
            var btnOK = new Button { Text = Resources.OK, DialogResult = DialogResult.OK, AutoSize = true };
            var btnCancel = new Button { Text = Resources.Cancel, DialogResult = DialogResult.Cancel, AutoSize = true };
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.Controls.Add(_chkProjectFile, 0, 0);
            layout.Controls.Add(_lstItems, 0, 1);
            layout.SetColumnSpan(_lstItems, 2);
            layout.Controls.Add(_lstAdditionalFiles, 0, 2);
            layout.Controls.Add(btnAddFile, 1, 2);
            layout.Controls.Add(new Label { Text = Resources.Comment, AutoSize = true }, 0, 3);
            layout.Controls.Add(_txtComment, 0, 4);
            layout.SetColumnSpan(_txtComment, 2);
            layout.Controls.Add(_txtArchiveFileName, 0, 5);
            layout.Controls.Add(btnBrowse, 1, 5);
            layout.Controls.Add(_chkSendMail, 0, 6);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            layout.Controls.Add(buttons, 0, 7);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
        }

        /// <summary>Fills the item list from every loaded archive category for the project.</summary>
        public void Initialize(int nProjectHandle, Guid persistenceGuid)
        {
            _lstItems.Items.Clear();
            foreach (IProjectArchiveCategory category in APEnvironment.ProjectArchiveCategories)
            {
                foreach (string stId in category.GetArchiveItemIds(nProjectHandle) ?? Enumerable.Empty<string>())
                    _lstItems.Items.Add(new ItemEntry(new ProjectArchiveItem(category, stId)), true);
            }
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (project != null && !string.IsNullOrEmpty(project.Path))
                _txtArchiveFileName.Text = System.IO.Path.ChangeExtension(project.Path, ".projectarchive");
        }

        public bool IncludeProjectFile
        {
            get { return _chkProjectFile.Checked; }
        }

        public IEnumerable<IProjectArchiveItem> Items
        {
            get { return _lstItems.CheckedItems.Cast<ItemEntry>().Select(entry => entry.Item).ToList(); }
        }

        public IEnumerable<string> AdditionalFiles
        {
            get { return _lstAdditionalFiles.Items.Cast<string>().ToList(); }
        }

        public string Comment
        {
            get { return _txtComment.Text; }
        }

        public string ArchiveFileName
        {
            get { return _txtArchiveFileName.Text; }
        }

        public bool SendMail
        {
            get { return _chkSendMail.Checked; }
        }

        /// <summary>A row of the item list: the item, shown as its category and id.</summary>
        internal class ItemEntry
        {
            public ItemEntry(IProjectArchiveItem item)
            {
                Item = item;
            }

            public IProjectArchiveItem Item { get; private set; }

            public override string ToString()
            {
                return Item.Category.GetType().Name + ": " + Item.Id;
            }
        }
    }
}
