/*
 * Edits a replace-object test action whose settings are the target object path and where the
 * replacement data comes from: a file path, or exported object text kept in the configuration
 * itself. Reload copies the configuration entries into the controls and into _stObjectData, then
 * enables either the file selection or the copy button to match the check box. The copy button
 * exports the single selected node of the primary project into _stObjectData, so that text reaches
 * the configuration only when a later SaveAndValidate succeeds with the box checked.
 * SaveAndValidate checks the choices in order and writes every entry back only after all checks
 * pass.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TMObjects.Utility_Controls;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMObjects
{
    internal class ReplaceObjectConfigurator : ConfigurationPageBase
    {
        #region Fields

        /// <summary>
        /// Working copy of the exported object text, shared by Reload, the copy button handler and
        /// SaveAndValidate; it is filled from the ObjectData entry or by a button click.
        /// </summary>
        private string _stObjectData;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private SelectObjectControl _selectParent;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button _btnSelectionToConfig;
        private System.Windows.Forms.CheckBox _cbImportFromConfiguration;
        private FlexibleFileSelection _fileSelection;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Constructor (designer needs this constructor)
        /// </summary>
        public ReplaceObjectConfigurator()
        {
            Initialize();
        }

        /// <summary>
        /// Constructs the configurator.
        /// </summary>
        /// <param name="action"></param>
        public ReplaceObjectConfigurator(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
            : base(action)
        {
            Initialize();
        }

        /// <summary>
        /// Does necessary initializations.
        /// </summary>
        private void Initialize()
        {
            InitializeComponent();
        }
        #endregion // Constructor

        #region ConfigurationPageBase overrides
        /// <summary>
        /// Returns the control.
        /// </summary>
        public override System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// This function is called from the framework to signal the configurator, that it has to restore
        /// all controls.
        /// </summary>
        public override void Reload()
        {
            // restoring
            FileSelectionType eFileSelectionType = FileSelectionType.FilePath;
            // Only the variable flag is read back, so a stored configuration restores either
            // UseVariable or FilePath, never TemporaryFile.
            if (UseFileFromVariable)
            {
                eFileSelectionType = FileSelectionType.UseVariable;
            }

            _fileSelection.SelectionType = eFileSelectionType;
            _fileSelection.FilePath = FilePath;

            _selectParent.ObjectPath = ObjectPath;
            
            _cbImportFromConfiguration.Checked = this.UseDataFromConfiguration;
            _stObjectData = this.ObjectContent;

            // Setting Checked raises CheckedChanged only when the value actually changes, so this
            // explicit call also covers a box that already held the stored value.
            UpdateControlStates();
        }

        /// <summary>
        /// This function is called from the framework when the configuration page is to be left to signal 
        /// it to validate and, when validation was successful, to save its current settings.
        /// </summary>
        /// <param name="stMessage">Out: In cases validation or saving was not a success this must be set to an appropriate message. 
        /// If validation and saving are both OK, it must be set to null.</param>
        /// <param name="failedControl">Out: In cases validation or saving was not a success this must be set to the control that failed the validation. 
        /// If validation and saving are both OK, it must be set to null.</param>
        /// <returns>False if validation or saving fails, otherwise true.</returns>
        public override bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // check for correctness of SelectionType
            if (_fileSelection.SelectionType != FileSelectionType.FilePath)
            {
                // Any selection type other than FilePath is rejected here, before the check box is
                // looked at, and the method ends without saving anything.
                stMessage = "At the moment only File Path is supported";
                failedControl = _fileSelection.SelectionTypeControl;
                return false;
            }

            // The file selection is validated only when the data is to come from a file; with the
            // box checked, the file path is not checked but is still stored below.
            if (!_cbImportFromConfiguration.Checked)
            {
                switch (_fileSelection.SelectionType)
                {
                    case FileSelectionType.FilePath:
                        UseFileFromVariable = false;
                        // Validate fills stMessage and failedControl itself, so a failure is
                        // passed to the caller unchanged.
                        if (!_fileSelection.Validate(out stMessage, out failedControl))
                            return false;
                        break;
                    case FileSelectionType.TemporaryFile:
                        stMessage = Strings.TemporaryFileNotSupported;
                        failedControl = _fileSelection.SelectionTypeControl;
                        return false;
                    case FileSelectionType.UseVariable:
                        UseFileFromVariable = true;
                        break;
                }
            }
            
            // Covers a checked box with no exported text, for example after a Reload of an empty
            // ObjectData entry with no button click since; the error points at the copy button.
            if (_cbImportFromConfiguration.Checked && string.IsNullOrEmpty(_stObjectData))
            {
                stMessage = Strings.DataFromConfigurationButNoDataError;
                failedControl = _btnSelectionToConfig;
                return false;
            }

            // Reached only after every check has passed, so a failed validation leaves all
            // configuration entries as they were.
            FilePath = _fileSelection.FilePath;
            ObjectPath = _selectParent.ObjectPath;

            UseDataFromConfiguration = _cbImportFromConfiguration.Checked;
            if (_cbImportFromConfiguration.Checked)
            {
                ObjectContent = _stObjectData;
            }
            else
            {
                // The stored object text is cleared when reading from a file, so no old export
                // remains in the configuration.
                ObjectContent = string.Empty;
            }

            // all OK
            return true;
        }

        #endregion // ConfigurationPageBase overrides

        #region Private functions

        /// <summary>
        /// Exactly one of the two data sources is editable at a time: the file selection when the
        /// box is unchecked, the copy button when it is checked.
        /// </summary>
        private void UpdateControlStates()
        {
            _fileSelection.Enabled = !_cbImportFromConfiguration.Checked;
            _btnSelectionToConfig.Enabled = _cbImportFromConfiguration.Checked;
        }
        #endregion // Private functions

        #region Configuration file interface

        /// <summary>
        /// Gets or sets the object path member.
        /// </summary>
        private string ObjectPath
        {
            get
            {
                return GetConfigEntry("ObjectPath").Value;
            }
            set
            {
                GetConfigEntry("ObjectPath").Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the UseFileFromVariable member.
        /// </summary>
        private bool UseFileFromVariable
        {
            get
            {
                bool bResult;
                // TryParse yields false for a missing or unparseable entry; the setter writes
                // "True" or "False", which TryParse reads back without regard to case.
                bool.TryParse(GetConfigEntry("UseFileFromVariable").Value, out bResult);
                return bResult;
            }
            set
            {
                GetConfigEntry("UseFileFromVariable").Value = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the DataFromConfiguration member.
        /// </summary>
        private bool UseDataFromConfiguration
        {
            get
            {
                bool bResult;
                // Same parsing as UseFileFromVariable: any entry that is not a boolean string
                // counts as false.
                bool.TryParse(GetConfigEntry("DataFromConfiguration").Value, out bResult);
                return bResult;
            }
            set
            {
                GetConfigEntry("DataFromConfiguration").Value = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the SourceFileName member.
        /// </summary>
        private string FilePath
        {
            get
            {
                return GetConfigEntry("SourceFileName").Value;
            }
            set
            {
                GetConfigEntry("SourceFileName").Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the object data member.
        /// </summary>
        private string ObjectContent
        {
            get
            {
                return GetConfigEntry("ObjectData").Value;
            }
            set
            {
                GetConfigEntry("ObjectData").Value = value;
            }
        }
        #endregion // Configuration file interface

        #region Events
        private void _cbImportFromConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the enabled state of the two data sources in step with the check box on every
            // change.
            UpdateControlStates();
        }

        private void _btnSelectionToConfig_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears the error icon left by an earlier click before the new checks run.
                _errorProvider.SetError(_btnSelectionToConfig, null);

                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    _errorProvider.SetError(_btnSelectionToConfig, Strings.PrimaryProjectNecessaryMessage);
                    return;
                }

                ISVNode[] selObjects = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                // A null selection, an empty one or one with two or more nodes sets an error icon
                // and leaves _stObjectData unchanged.
                if (selObjects == null || selObjects.Length != 1)
                {
                    _errorProvider.SetError(_btnSelectionToConfig, Strings.OneSelectedObjectNecessary);
                    return;
                }

                System.IO.MemoryStream stOutput = new System.IO.MemoryStream();
                // Only the object is exported, into memory rather than to a file; the bytes are
                // then turned into text.
                ObjectExportImport.ExportObjectOnly(selObjects[0], stOutput);
                // Decoding uses the encoding that LoadObjectTestcase defines for configuration
                // data, so the stored text and the load action agree on the byte-to-text mapping.
                _stObjectData = LoadObjectTestcase.DataInConfigurationEncoding.GetString(stOutput.ToArray());
            }
            catch (System.Exception ex)
            {
                // Any failure is shown through the message service; if it happens before the
                // assignment above, _stObjectData keeps its earlier value.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }
        #endregion // Events

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns the ErrorProvider created in InitializeComponent, so
                // disposing it releases that provider as well.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._selectParent = new SelectObjectControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._fileSelection = new FlexibleFileSelection();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._cbImportFromConfiguration = new System.Windows.Forms.CheckBox();
            this._btnSelectionToConfig = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this._selectParent);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(294, 56);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "General";
            // 
            // _selectParent
            // 
            this._selectParent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._selectParent.AutoSize = true;
            this._selectParent.Location = new System.Drawing.Point(6, 19);
            this._selectParent.Margin = new System.Windows.Forms.Padding(0);
            this._selectParent.Name = "_selectParent";
            this._selectParent.ObjectPath = "";
            this._selectParent.Size = new System.Drawing.Size(282, 31);
            this._selectParent.TabIndex = 0;
            this._selectParent.Title = "Object:";
            this._selectParent.UseObjectManagerPath = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this._fileSelection);
            this.groupBox2.Controls.Add(this.flowLayoutPanel1);
            this.groupBox2.Location = new System.Drawing.Point(0, 65);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(297, 153);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Data to load";
            // 
            // _fileSelection
            // 
            this._fileSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fileSelection.AutoSize = true;
            this._fileSelection.FileFilter = "";
            this._fileSelection.FilePath = "";
            this._fileSelection.Location = new System.Drawing.Point(6, 66);
            this._fileSelection.Name = "_fileSelection";
            this._fileSelection.SelectionType = FileSelectionType.FilePath;
            this._fileSelection.Size = new System.Drawing.Size(285, 84);
            this._fileSelection.TabIndex = 1;
            this._fileSelection.UseOpenDialog = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this._cbImportFromConfiguration);
            this.flowLayoutPanel1.Controls.Add(this._btnSelectionToConfig);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(9, 19);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(282, 41);
            this.flowLayoutPanel1.TabIndex = 0;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // _cbImportFromConfiguration
            // 
            this._cbImportFromConfiguration.AutoSize = true;
            this._cbImportFromConfiguration.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._cbImportFromConfiguration.Location = new System.Drawing.Point(3, 3);
            this._cbImportFromConfiguration.Name = "_cbImportFromConfiguration";
            this._cbImportFromConfiguration.Size = new System.Drawing.Size(143, 30);
            this._cbImportFromConfiguration.TabIndex = 0;
            this._cbImportFromConfiguration.Text = "Import from Configuration\r\n(otherwise from file)";
            this._cbImportFromConfiguration.UseVisualStyleBackColor = true;
            this._cbImportFromConfiguration.CheckedChanged += new System.EventHandler(this._cbImportFromConfiguration_CheckedChanged);
            // 
            // _btnSelectionToConfig
            // 
            this._btnSelectionToConfig.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._btnSelectionToConfig.Location = new System.Drawing.Point(152, 3);
            this._btnSelectionToConfig.Name = "_btnSelectionToConfig";
            this._btnSelectionToConfig.Size = new System.Drawing.Size(117, 34);
            this._btnSelectionToConfig.TabIndex = 1;
            this._btnSelectionToConfig.Text = "Copy selected object to configuration";
            this._btnSelectionToConfig.UseVisualStyleBackColor = true;
            this._btnSelectionToConfig.Click += new System.EventHandler(this._btnSelectionToConfig_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // ReplaceObjectConfigurator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ReplaceObjectConfigurator";
            this.Size = new System.Drawing.Size(300, 221);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion // Component Designer generated code
    }
}
