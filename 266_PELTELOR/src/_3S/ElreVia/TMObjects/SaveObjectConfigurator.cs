using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TMObjects.Utility_Controls;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMObjects
{
    /// <summary>
    /// Configuration page for a save-object step. It stores the destination file. Its button also
    /// exports the selected object at once to a file chosen in a dialog, and that export is not
    /// stored in the configuration.
    /// </summary>
    internal class SaveObjectConfigurator : ConfigurationPageBase
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        private FlexibleFileSelection _fileSelection;
        private System.Windows.Forms.Button _btnExportSelectedFile;
        private System.Windows.Forms.ErrorProvider _errorProvider;

        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Constructor (designer needs this constructor)
        /// </summary>
        public SaveObjectConfigurator()
        {
            Initialize();
        }

        /// <summary>
        /// Constructs the configurator.
        /// </summary>
        /// <param name="action"></param>
        public SaveObjectConfigurator(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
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
            // Set after InitializeComponent, because the designer code sets the filter to an empty
            // string.
            _fileSelection.FileFilter = Strings.ExportFileFilter;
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
            // The temporary file takes precedence. If both flags are stored as true, the
            // temporary-file mode is shown.
            if (UseTemporaryFile)
            {
                eFileSelectionType = FileSelectionType.TemporaryFile;
            }
            else if (UseFileFromVariable)
            {
                eFileSelectionType = FileSelectionType.UseVariable;
            }
                
            _fileSelection.SelectionType = eFileSelectionType;
            _fileSelection.FilePath = FilePath;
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
                stMessage = "At the moment only File Path is supported";
                failedControl = _fileSelection.SelectionTypeControl;
                return false;
            }

            // Both checks run before any entry is written, so a failed validation leaves the
            // stored configuration unchanged.
            if (!_fileSelection.Validate(out stMessage, out failedControl))
                return false;

            // Each branch writes both flags, so at most one of them is stored as true. A stale
            // flag from an earlier mode would otherwise decide the mode shown by Reload.
            switch (_fileSelection.SelectionType)
            {
                case FileSelectionType.FilePath:
                    UseTemporaryFile = false;
                    UseFileFromVariable = false;
                    break;
                case FileSelectionType.TemporaryFile:
                    UseTemporaryFile = true;
                    UseFileFromVariable = false;
                    break;
                case FileSelectionType.UseVariable:
                    UseTemporaryFile = false;
                    UseFileFromVariable = true;
                    break;
            }
            FilePath = _fileSelection.FilePath;


            // all OK
            return true;
        }

        #endregion // ConfigurationPageBase overrides

        #region Configuration file interface

        /// <summary>
        /// Gets or sets the UseTemporaryFile member.
        /// While file name can either be temporary, fixed or taken from variable, because of this, multiple booleans are OR--ed
        /// </summary>
        private bool UseTemporaryFile
        {
            get
            {
                bool bResult;
                // A missing or non-boolean entry reads as false.
                bool.TryParse(GetConfigEntry("UseTemporaryFile").Value, out bResult);
                return bResult;
            }
            set
            {
                GetConfigEntry("UseTemporaryFile").Value = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the UseFileFromVariable member.
        /// While file name can either be temporary, fixed or taken from variable, and because of this, multiple booleans are OR--ed
        /// </summary>
        private bool UseFileFromVariable
        {
            get
            {
                bool bResult;
                bool.TryParse(GetConfigEntry("UseFileFromVariable").Value, out bResult);
                return bResult;
            }
            set
            {
                GetConfigEntry("UseFileFromVariable").Value = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the DestinationFileName member.
        /// </summary>
        private string FilePath
        {
            get
            {
                return GetConfigEntry("DestinationFileName").Value;
            }
            set
            {
                GetConfigEntry("DestinationFileName").Value = value;
            }
        }

        #endregion // Configuration file interface

        /// <summary>
        /// Exports the single selected object of the primary project to a file picked in a save
        /// dialog. This does not change the step configuration.
        /// </summary>
        private void _btnExportSelectedFile_Click(object sender, EventArgs e)
        {
            try
            {
                _errorProvider.SetError(_btnExportSelectedFile, null);

                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    _errorProvider.SetError(_btnExportSelectedFile, Strings.PrimaryProjectNecessaryMessage);
                    return;
                }

                // A null selection and multiple selections are both rejected, because only one
                // node is exported.
                if (APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes == null
                    || APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes.Length != 1)
                {
                    _errorProvider.SetError(_btnExportSelectedFile, Strings.OneSelectedObjectNecessary);
                    return;
                }

                SaveFileDialog sdlgChooseFile = new SaveFileDialog();
                sdlgChooseFile.Filter = Strings.ExportFileFilter;

                DialogResult dlgResult = sdlgChooseFile.ShowDialog(this);
                // Cancelling the dialog exports nothing and shows no error.
                if (dlgResult == DialogResult.OK)
                {
                    ObjectExportImport.Export(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0], sdlgChooseFile.FileName);
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the dialog or the export are shown as messages and do not leave
                // the handler.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        #region Component Designer generated code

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveObjectConfigurator));
            this._fileSelection = new FlexibleFileSelection();
            this._btnExportSelectedFile = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _fileSelection
            // 
            resources.ApplyResources(this._fileSelection, "_fileSelection");
            this._fileSelection.FileFilter = "";
            this._fileSelection.FilePath = "";
            this._fileSelection.Name = "_fileSelection";
            this._fileSelection.SelectionType = FileSelectionType.FilePath;
            this._fileSelection.UseOpenDialog = false;
            // 
            // _btnExportSelectedFile
            // 
            resources.ApplyResources(this._btnExportSelectedFile, "_btnExportSelectedFile");
            this._errorProvider.SetIconAlignment(this._btnExportSelectedFile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_btnExportSelectedFile.IconAlignment"))));
            this._btnExportSelectedFile.Name = "_btnExportSelectedFile";
            this._btnExportSelectedFile.UseVisualStyleBackColor = true;
            this._btnExportSelectedFile.Click += new System.EventHandler(this._btnExportSelectedFile_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // SaveObjectConfigurator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnExportSelectedFile);
            this.Controls.Add(this._fileSelection);
            this.Name = "SaveObjectConfigurator";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion // Component Designer generated code
	}
}
