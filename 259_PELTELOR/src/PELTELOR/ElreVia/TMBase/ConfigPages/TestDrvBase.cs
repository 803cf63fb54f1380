/*
 * Two WinForms pages for the test-case configurator, each binding one test action's settings to
 * its controls: one edits an identifier and the expected messages for installing a message
 * handler, and the other edits the options for extracting a project archive. Both pages follow the
 * same cycle: Reload builds a fresh model from a data wrapper around the action and fills the
 * controls, then SaveAndValidate copies the controls back into that model and saves it through a
 * new wrapper. Reload must therefore run before SaveAndValidate, because the model only exists
 * after Reload. Each page embeds a message-handling control from APEnvironment and routes the
 * standard delete command to it.
 */
using System;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    #region    ==================================    INSTALL MESSAGE HANDLER    =======================================
    /// <summary>
    /// Page with a single identifier text box above an embedded message-handling control; both
    /// values travel through an InstallMessageHandlerModel.
    /// </summary>
    public class InstallMessageHandler : UserControl, ITestCaseConfiguratorPage
    {

       #region << Class fields >>

        /// <summary>
        /// Action whose stored data is read and written; a new data wrapper is created from it on
        /// every Reload and save.
        /// </summary>
        private readonly ITestAction _action;

        /// <summary>
        /// Replaced on every Reload, so edits are saved into the model from the most recent load.
        /// </summary>
        private InstallMessageHandlerModel _dataModel;

        /// <summary>
        /// Only the ITestAction constructor creates this control; after the parameterless
        /// constructor it stays null, so Reload and the command methods need the other constructor.
        /// </summary>
        private IMessageHandlingControl _msgHandlingControl;

        #endregion

        #region << Constructor >>

        public InstallMessageHandler()
        {
            this.InitializeComponent();
        }

        public InstallMessageHandler(ITestAction action) : this()
        {
            this._action = action;

            // The control is placed by hand below the identifier row, where the text box spans y 3
            // to 23. It is anchored on all four sides so it grows with the page, and TabIndex 3
            // follows the text box's TabIndex 2.
            _msgHandlingControl = APEnvironment.CreateMessageHandlingControl();
            _msgHandlingControl.Control.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)); 
            _msgHandlingControl.Control.Location = new System.Drawing.Point(6, 33);
            _msgHandlingControl.Control.Name = "_messagesTree";
            _msgHandlingControl.Control.Size = new System.Drawing.Size(247, 188);
            _msgHandlingControl.Control.TabIndex = 3;
            
            Controls.Add(this._msgHandlingControl.Control);
        }
        #endregion

        #region << ITestCaseConfiguratorPage >>

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The message-handling control receives the model's ExpectedMessages directly, while the
        /// identifier is copied into the text box as a string.
        /// </summary>
        public void Reload()
        {
            ITestDataAccess dataAccess = TMBaseHelper.CreateDataWrapper(_action);
            _dataModel = new InstallMessageHandlerModel();
            _dataModel.Load(dataAccess);

            this._msgHandlingControl.ExpectedMessages = this._dataModel.ExpectedMessages;
            this._msgHandlingControl.UnknownMessageHandling = this._dataModel.UnknownMessageHandling;
            this._tbIdentifier.Text = this._dataModel.Identifier;
        }

        /// <summary>
        /// Saving never fails here: the messages are always null and the result is always true. Any
        /// exception from Save propagates to the caller.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            this._dataModel.Identifier = this._tbIdentifier.Text;
            this._dataModel.UnknownMessageHandling = this._msgHandlingControl.UnknownMessageHandling;
            this._dataModel.Save(TMBaseHelper.CreateDataWrapper(_action));
            stMessage = null;
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Delete is offered only while keyboard focus is inside the message-handling control,
            // so pressing delete in the identifier text box is not redirected to it.
            return commandGuid == StandardCommandGuids.GUID_EDITDELETE && this._msgHandlingControl.Control.ContainsFocus;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // The same check is repeated so that a call made without first asking
            // CanExecuteStandardCommand does nothing when focus is elsewhere.
            if (commandGuid == StandardCommandGuids.GUID_EDITDELETE && this._msgHandlingControl.Control.ContainsFocus)
            {
                this._msgHandlingControl.ExecuteEditDelete();
            }
        }

        #endregion



       #region << Release Reources >>

       /// <summary> 
       /// Clean up any resources being used.
       /// </summary>
       /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is initialised to null and is not assigned in the code shown, so
            // base.Dispose releases the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

       #region Designer generated code
       
       /// <summary> 
       /// Required method for Designer support - do not modify 
       /// the contents of this method with the code editor.
       /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this._tbIdentifier = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Identifier:";
            // 
            // _tbIdentifier
            // 
            this._tbIdentifier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbIdentifier.Location = new System.Drawing.Point(59, 3);
            this._tbIdentifier.Name = "_tbIdentifier";
            this._tbIdentifier.Size = new System.Drawing.Size(194, 20);
            this._tbIdentifier.TabIndex = 2;
            // 
            // InstallMessageHandler
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tbIdentifier);
            this.Controls.Add(this.label1);
            this.Name = "InstallMessageHandler";
            this.Size = new System.Drawing.Size(256, 243);
            this.ResumeLayout(false);
            this.PerformLayout();

       }
       #endregion
       #region << Class Fields >>

       /// <summary>
       ///  Required designer variable.
       /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.TextBox _tbIdentifier;
        
        #endregion
       #endregion
  }

    #endregion
    #region ==========================  SELECT PROJECT ARCHIVE  =================================================
    /// <summary>
    /// Page for the archive-extraction options: archive file, destination folder, overwrite and
    /// extract flags, project-loading options and a version-compatibility choice, all held in an
    /// ExtractProjectArchiveModel.
    /// </summary>
    public class SelectProjectArchive : UserControl, ITestCaseConfiguratorPage
    {

       #region << Class fields >>

        private readonly ITestAction _action;

        private ExtractProjectArchiveModel _dataModel;

        private IMessageHandlingControl _msgHandlingControl;

       #endregion

        #region << Constructor >>

       public SelectProjectArchive()
       {
            this.InitializeComponent();

           //prepare version compatibility combobox
            _versionCompatibilityComboBox.Items.Clear();
            // The list is filled once from TMBaseHelper so that Reload can find the stored
            // Compatibility value by scanning these items.
            _versionCompatibilityComboBox.Items.AddRange(TMBaseHelper.AllCompatibilityItems());
        }

        public SelectProjectArchive(ITestAction action) : this()
        {
            this._action = action;

            _msgHandlingControl = APEnvironment.CreateMessageHandlingControl();
            // The panel has three columns, so a span of 3 together with Dock Fill gives the
            // message control the full width of its row.
            this._tableLayoutPanel.Controls.Add(_msgHandlingControl.Control, 0, 8);

            this._tableLayoutPanel.SetColumnSpan(_msgHandlingControl.Control, 3);
            _msgHandlingControl.Control.Dock = DockStyle.Fill;
        }
        #endregion

        #region << Event handlers >>

        private void _browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofdPrjArchiveFile = new OpenFileDialog();
            // A name made only of blanks is treated as empty and not passed to the dialog.
            if (_projectArchiveTextBox.Text.Trim() != "")
            {
                ofdPrjArchiveFile.FileName = _projectArchiveTextBox.Text.Trim();
            }
            
            // The dialog lists only files ending in .projectarchive, and only one file can be
            // picked.
            ofdPrjArchiveFile.Filter = "ElreVia Project Archives | *.projectarchive";
            ofdPrjArchiveFile.Multiselect = false;

            if (ofdPrjArchiveFile.ShowDialog() == DialogResult.OK)
            {
                this._projectArchiveTextBox.Text = ofdPrjArchiveFile.FileName;
            }
        }

        private void _browseDestinationButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog ofdFolder = new FolderBrowserDialog();
            ofdFolder.ShowNewFolderButton = true;

            // The emptiness test uses the trimmed text, while Directory.Exists uses the raw text.
            // The dialog opens at the current folder only when that folder exists.
            if (!_destinationTextBox.Text.Trim().Equals(string.Empty))
            {
                if (Directory.Exists(_destinationTextBox.Text))
                {
                    ofdFolder.SelectedPath = _destinationTextBox.Text;
                }
            }

            if (ofdFolder.ShowDialog() == DialogResult.OK)
            {
                this._destinationTextBox.Text = ofdFolder.SelectedPath;
            }
        }
        #endregion

        #region << ITestCaseConfiguratorPage >>

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // Setting _loadProjectCheckBox.Checked below raises CheckedChanged when the value
            // changes, which shows or hides the three dependent controls.
            this._dataModel = new ExtractProjectArchiveModel();
            this._dataModel.Load(TMBaseHelper.CreateDataWrapper(_action));

            this._projectArchiveTextBox.Text = _dataModel.ArchiveFile;
            this._destinationTextBox.Text = _dataModel.ArchiveDestination;
            this._loadProjectCheckBox.Checked = _dataModel.LoadProject;
            this._overwriteExistingItemsCheckBox.Checked = _dataModel.OverwriteExistingItems;
            this._extractAdditionalFilesCheckBox.Checked = _dataModel.ExtractAdditionalFiles;
            // The names cross over: _storageFormatCheckBox holds ShowStorageFormatWarning, and
            // _updateStorageFormatCheckBox holds UseNewestStorageVersion.
            this._storageFormatCheckBox.Checked  = _dataModel.ShowStorageFormatWarning;
            this._updateStorageFormatCheckBox.Checked = _dataModel.UseNewestStorageVersion;
            this._disableProjectInspection.Checked = _dataModel.DisableProjectInspection;
            // The loop does not stop at a match, so if two items share a value the later one is
            // selected. With no match, the previous selection is kept, or -1 on the first load.
            for(int i = 0; i < _versionCompatibilityComboBox.Items.Count; i ++)
            {
                if (((CompatibilityItem)_versionCompatibilityComboBox.Items[i]).Compatibility == this._dataModel.VersionCompatibility)
                {
                    _versionCompatibilityComboBox.SelectedIndex = i;
                }
            }

            this._msgHandlingControl.ExpectedMessages = this._dataModel.ExpectedMessages;
            this._msgHandlingControl.UnknownMessageHandling = this._dataModel.UnknownMessageHandling;
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Starts as an empty string rather than null and is overwritten only when an exception
            // is caught.
            stMessage = "";
            failedControl = null;

            try
            {
                // Paths are trimmed before storing, so "  C:\a.projectarchive " is saved as
                // "C:\a.projectarchive".
                this._dataModel.ArchiveFile = this._projectArchiveTextBox.Text.Trim();
                this._dataModel.ArchiveDestination = this._destinationTextBox.Text.Trim();
                this._dataModel.LoadProject = this._loadProjectCheckBox.Checked;
                this._dataModel.OverwriteExistingItems = this._overwriteExistingItemsCheckBox.Checked;
                this._dataModel.ExtractAdditionalFiles = this._extractAdditionalFilesCheckBox.Checked;
                this._dataModel.ShowStorageFormatWarning = this._storageFormatCheckBox.Checked;
                this._dataModel.UseNewestStorageVersion = this._updateStorageFormatCheckBox.Checked;
                this._dataModel.DisableProjectInspection = this._disableProjectInspection.Checked;
                // With no selection (index -1), the model keeps the compatibility it loaded, so an
                // unmatched stored value is saved back unchanged.
                if (this._versionCompatibilityComboBox.SelectedIndex >= 0)
                {
                    this._dataModel.VersionCompatibility = ((CompatibilityItem)this._versionCompatibilityComboBox.SelectedItem).Compatibility;
                }
                this._dataModel.UnknownMessageHandling = this._msgHandlingControl.UnknownMessageHandling;
                this._dataModel.Save(TMBaseHelper.CreateDataWrapper(_action));
                return true;
            }

            catch (Exception exc)
            {
                // Any exception, including one from Save, becomes a false result that reports its
                // message and points at the whole page.
                stMessage = exc.Message;
                failedControl = this;
                return false;
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return commandGuid == StandardCommandGuids.GUID_EDITDELETE && this._msgHandlingControl.Control.ContainsFocus;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == StandardCommandGuids.GUID_EDITDELETE && this._msgHandlingControl.Control.ContainsFocus)
            {
                this._msgHandlingControl.ExecuteEditDelete();
            }
        }
        #endregion

        /// <summary>
        /// The storage-warning box, the update-format box and the compatibility list start hidden
        /// and disabled in the designer. They become both visible and enabled only while project
        /// loading is checked.
        /// </summary>
        private void _loadProjectCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _storageFormatCheckBox.Enabled = _loadProjectCheckBox.Checked;
            _storageFormatCheckBox.Visible = _loadProjectCheckBox.Checked;
            _versionCompatibilityComboBox.Enabled = _loadProjectCheckBox.Checked;
            _versionCompatibilityComboBox.Visible = _loadProjectCheckBox.Checked;
            _updateStorageFormatCheckBox.Enabled = _loadProjectCheckBox.Checked;
            _updateStorageFormatCheckBox.Visible = _loadProjectCheckBox.Checked;
        }
       #region << Release Reources >>

       /// <summary> 
       /// Clean up any resources being used.
       /// </summary>
       /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

       #region << Initialize >>
       
       /// <summary> 
       /// Required method for Designer support - do not modify 
       /// the contents of this method with the code editor.
       /// </summary>
        private void InitializeComponent()
        {
            this._browsePrjArchiveButton = new System.Windows.Forms.Button();
            this._projectArchiveLabel = new System.Windows.Forms.Label();
            this._projectArchiveTextBox = new System.Windows.Forms.TextBox();
            this._destinationLabel = new System.Windows.Forms.Label();
            this._destinationTextBox = new System.Windows.Forms.TextBox();
            this._overwriteExistingItemsCheckBox = new System.Windows.Forms.CheckBox();
            this._browseDestinationButton = new System.Windows.Forms.Button();
            this._loadProjectCheckBox = new System.Windows.Forms.CheckBox();
            this._extractAdditionalFilesCheckBox = new System.Windows.Forms.CheckBox();
            this._storageFormatCheckBox = new System.Windows.Forms.CheckBox();
            this._versionCompatibilityComboBox = new System.Windows.Forms.ComboBox();
            this._updateStorageFormatCheckBox = new System.Windows.Forms.CheckBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._disableProjectInspection = new System.Windows.Forms.CheckBox();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _browsePrjArchiveButton
            // 
            this._browsePrjArchiveButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._browsePrjArchiveButton.AutoSize = true;
            this._browsePrjArchiveButton.Location = new System.Drawing.Point(369, 3);
            this._browsePrjArchiveButton.Name = "_browsePrjArchiveButton";
            this._browsePrjArchiveButton.Size = new System.Drawing.Size(28, 23);
            this._browsePrjArchiveButton.TabIndex = 0;
            this._browsePrjArchiveButton.Text = "...";
            this._browsePrjArchiveButton.UseVisualStyleBackColor = true;
            this._browsePrjArchiveButton.Click += new System.EventHandler(this._browseButton_Click);
            // 
            // _projectArchiveLabel
            // 
            this._projectArchiveLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._projectArchiveLabel.AutoSize = true;
            this._projectArchiveLabel.Location = new System.Drawing.Point(3, 8);
            this._projectArchiveLabel.Name = "_projectArchiveLabel";
            this._projectArchiveLabel.Size = new System.Drawing.Size(79, 13);
            this._projectArchiveLabel.TabIndex = 1;
            this._projectArchiveLabel.Text = "Project Archive";
            // 
            // _projectArchiveTextBox
            // 
            this._projectArchiveTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._projectArchiveTextBox.Location = new System.Drawing.Point(101, 4);
            this._projectArchiveTextBox.Name = "_projectArchiveTextBox";
            this._projectArchiveTextBox.Size = new System.Drawing.Size(262, 20);
            this._projectArchiveTextBox.TabIndex = 2;
            // 
            // _destinationLabel
            // 
            this._destinationLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._destinationLabel.AutoSize = true;
            this._destinationLabel.Location = new System.Drawing.Point(3, 37);
            this._destinationLabel.Name = "_destinationLabel";
            this._destinationLabel.Size = new System.Drawing.Size(92, 13);
            this._destinationLabel.TabIndex = 3;
            this._destinationLabel.Text = "Destination Folder";
            // 
            // _destinationTextBox
            // 
            this._destinationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._destinationTextBox.Location = new System.Drawing.Point(101, 33);
            this._destinationTextBox.Name = "_destinationTextBox";
            this._destinationTextBox.Size = new System.Drawing.Size(262, 20);
            this._destinationTextBox.TabIndex = 4;
            // 
            // _overwriteExistingItemsCheckBox
            // 
            this._overwriteExistingItemsCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._overwriteExistingItemsCheckBox.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._overwriteExistingItemsCheckBox, 3);
            this._overwriteExistingItemsCheckBox.Location = new System.Drawing.Point(3, 61);
            this._overwriteExistingItemsCheckBox.Name = "_overwriteExistingItemsCheckBox";
            this._overwriteExistingItemsCheckBox.Size = new System.Drawing.Size(232, 17);
            this._overwriteExistingItemsCheckBox.TabIndex = 5;
            this._overwriteExistingItemsCheckBox.Text = "Overwrite existing files, libraries and devices";
            this._overwriteExistingItemsCheckBox.UseVisualStyleBackColor = true;
            // 
            // _browseDestinationButton
            // 
            this._browseDestinationButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._browseDestinationButton.AutoSize = true;
            this._browseDestinationButton.Location = new System.Drawing.Point(369, 32);
            this._browseDestinationButton.Name = "_browseDestinationButton";
            this._browseDestinationButton.Size = new System.Drawing.Size(28, 23);
            this._browseDestinationButton.TabIndex = 6;
            this._browseDestinationButton.Text = "...";
            this._browseDestinationButton.UseVisualStyleBackColor = true;
            this._browseDestinationButton.Click += new System.EventHandler(this._browseDestinationButton_Click);
            // 
            // _loadProjectCheckBox
            // 
            this._loadProjectCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._loadProjectCheckBox.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._loadProjectCheckBox, 3);
            this._loadProjectCheckBox.Location = new System.Drawing.Point(3, 130);
            this._loadProjectCheckBox.Name = "_loadProjectCheckBox";
            this._loadProjectCheckBox.Size = new System.Drawing.Size(182, 17);
            this._loadProjectCheckBox.TabIndex = 7;
            this._loadProjectCheckBox.Text = "Load project after extract archive";
            this._loadProjectCheckBox.UseVisualStyleBackColor = true;
            this._loadProjectCheckBox.CheckedChanged += new System.EventHandler(this._loadProjectCheckBox_CheckedChanged);
            // 
            // _extractAdditionalFilesCheckBox
            // 
            this._extractAdditionalFilesCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._extractAdditionalFilesCheckBox.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._extractAdditionalFilesCheckBox, 3);
            this._extractAdditionalFilesCheckBox.Location = new System.Drawing.Point(3, 107);
            this._extractAdditionalFilesCheckBox.Name = "_extractAdditionalFilesCheckBox";
            this._extractAdditionalFilesCheckBox.Size = new System.Drawing.Size(223, 17);
            this._extractAdditionalFilesCheckBox.TabIndex = 8;
            this._extractAdditionalFilesCheckBox.Text = "Extract all addition file to destination folder";
            this._extractAdditionalFilesCheckBox.UseVisualStyleBackColor = true;
            // 
            // _storageFormatCheckBox
            // 
            this._storageFormatCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._storageFormatCheckBox.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._storageFormatCheckBox, 3);
            this._storageFormatCheckBox.Enabled = false;
            this._storageFormatCheckBox.Location = new System.Drawing.Point(3, 176);
            this._storageFormatCheckBox.Name = "_storageFormatCheckBox";
            this._storageFormatCheckBox.Size = new System.Drawing.Size(163, 17);
            this._storageFormatCheckBox.TabIndex = 9;
            this._storageFormatCheckBox.Text = "Show storage format warning";
            this._storageFormatCheckBox.UseVisualStyleBackColor = true;
            this._storageFormatCheckBox.Visible = false;
            // 
            // _versionCompatibilityComboBox
            // 
            this._versionCompatibilityComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._tableLayoutPanel.SetColumnSpan(this._versionCompatibilityComboBox, 3);
            this._versionCompatibilityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._versionCompatibilityComboBox.Enabled = false;
            this._versionCompatibilityComboBox.FormattingEnabled = true;
            this._versionCompatibilityComboBox.Location = new System.Drawing.Point(3, 262);
            this._versionCompatibilityComboBox.Name = "_versionCompatibilityComboBox";
            this._versionCompatibilityComboBox.Size = new System.Drawing.Size(355, 21);
            this._versionCompatibilityComboBox.TabIndex = 10;
            this._versionCompatibilityComboBox.Visible = false;
            // 
            // _updateStorageFormatCheckBox
            // 
            this._updateStorageFormatCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._updateStorageFormatCheckBox.AutoSize = true;
            this._updateStorageFormatCheckBox.Checked = true;
            this._updateStorageFormatCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._updateStorageFormatCheckBox, 3);
            this._updateStorageFormatCheckBox.Enabled = false;
            this._updateStorageFormatCheckBox.Location = new System.Drawing.Point(3, 153);
            this._updateStorageFormatCheckBox.Name = "_updateStorageFormatCheckBox";
            this._updateStorageFormatCheckBox.Size = new System.Drawing.Size(313, 17);
            this._updateStorageFormatCheckBox.TabIndex = 11;
            this._updateStorageFormatCheckBox.Text = "Update storage format (uses current profile as storage format)";
            this._updateStorageFormatCheckBox.UseVisualStyleBackColor = true;
            this._updateStorageFormatCheckBox.Visible = false;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._disableProjectInspection, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._projectArchiveLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._projectArchiveTextBox, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._versionCompatibilityComboBox, 0, 8);
            this._tableLayoutPanel.Controls.Add(this._updateStorageFormatCheckBox, 0, 6);
            this._tableLayoutPanel.Controls.Add(this._storageFormatCheckBox, 0, 7);
            this._tableLayoutPanel.Controls.Add(this._browsePrjArchiveButton, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._destinationLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._loadProjectCheckBox, 0, 5);
            this._tableLayoutPanel.Controls.Add(this._browseDestinationButton, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._overwriteExistingItemsCheckBox, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._extractAdditionalFilesCheckBox, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._destinationTextBox, 1, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 10;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(400, 349);
            this._tableLayoutPanel.TabIndex = 13;
            // 
            // _disableProjectInspection
            // 
            this._disableProjectInspection.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._disableProjectInspection.AutoSize = true;
            this._disableProjectInspection.Checked = true;
            this._disableProjectInspection.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._disableProjectInspection, 3);
            this._disableProjectInspection.Location = new System.Drawing.Point(3, 84);
            this._disableProjectInspection.Name = "_disableProjectInspection";
            this._disableProjectInspection.Size = new System.Drawing.Size(194, 17);
            this._disableProjectInspection.TabIndex = 16;
            this._disableProjectInspection.Text = "Disable project inspection (>=SP18)";
            this._disableProjectInspection.UseVisualStyleBackColor = true;
            // 
            // SelectProjectArchive
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "SelectProjectArchive";
            this.Size = new System.Drawing.Size(400, 349);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Class Fields
       /// <summary>
       ///  Required designer variable.
       /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button _browsePrjArchiveButton;
        private System.Windows.Forms.Label _projectArchiveLabel;
        private System.Windows.Forms.TextBox _projectArchiveTextBox;
        private System.Windows.Forms.Label _destinationLabel;
        private System.Windows.Forms.TextBox _destinationTextBox;
        private System.Windows.Forms.CheckBox _overwriteExistingItemsCheckBox;
        private System.Windows.Forms.Button _browseDestinationButton;
        private System.Windows.Forms.CheckBox _loadProjectCheckBox;
        private System.Windows.Forms.CheckBox _extractAdditionalFilesCheckBox;
        /// <summary>
        /// Bound to ShowStorageFormatWarning and shown only while project loading is checked.
        /// </summary>
        private System.Windows.Forms.CheckBox _storageFormatCheckBox;
        /// <summary>
        /// Drop-down list of CompatibilityItem entries, so typed text cannot become the value.
        /// </summary>
        private System.Windows.Forms.ComboBox _versionCompatibilityComboBox;
        /// <summary>
        /// Bound to UseNewestStorageVersion, checked by default and shown only while project
        /// loading is checked.
        /// </summary>
        private System.Windows.Forms.CheckBox _updateStorageFormatCheckBox;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        /// <summary>
        /// Checked by default in the designer until Reload sets it from DisableProjectInspection.
        /// </summary>
        private System.Windows.Forms.CheckBox _disableProjectInspection;
        #endregion
       #endregion
 }
    #endregion
}
