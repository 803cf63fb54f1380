/*
 * Configuration page for a test action that loads an object under a parent object. The object
 * comes either from an export file or from object data embedded in the configuration. Reload
 * copies the stored entries into the controls and into _stObjectData, and SaveAndValidate checks
 * the chosen source and writes every entry back. The export button captures the single object
 * selected in the primary project as text in _stObjectData, which is persisted only when the
 * import-from-configuration box is ticked. UpdateControlStates keeps only the controls of the
 * chosen source enabled.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TestManagerAPI = PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMObjects
{
    internal partial class LoadObjectConfigurator : ConfigurationPageBase
    {
        /// <summary>
        /// Exported object text shared by Reload, the export button and SaveAndValidate. It is
        /// decoded with LoadObjectTestcase.DataInConfigurationEncoding.
        /// </summary>
        private string _stObjectData;

        public LoadObjectConfigurator()
        {
            this.Initialize();
        }

        public LoadObjectConfigurator(ITestAction action)
            : base(action)
        {
            this.Initialize();
        }

        void Initialize()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // The designer leaves the file filter and the error key list empty, so they are filled
            // here from resources and from the test case's error reasons.
            _fileSelection.FileFilter = Strings.ExportFileFilter;
            _errorSelection.PossibleErrorConditionKeys = LoadObjectTestcase.Error_Reasons;
        }

        public override Control Control
        {
            get
            {
                return this;
            }
        }

        public override void Reload()
        {
            Utility_Controls.FileSelectionType sourceType = Utility_Controls.FileSelectionType.FilePath;
            // The stored UseFileFromVariable flag selects the variable source; otherwise the
            // selector shows a file path.
            if (UseFileFromVariable) { sourceType = Utility_Controls.FileSelectionType.UseVariable; }
            _fileSelection.SelectionType = sourceType;
            _fileSelection.FilePath = this.FilePath;
            _errorSelection.SelectedErrorCondition = this.ErrorReason;
            _selectParent.ObjectPath = this.ParentObjectPath;
            _cbImportFromConfiguration.Checked = UseDataFromConfiguration;
            _stObjectData = this.ObjectContent;

            // This is called explicitly because setting Checked to an unchanged value raises no
            // CheckedChanged, so the handler would not update the enabled states.
            UpdateControlStates();
        }

        public override bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // check for correct source type (currently not supported)
            if (_fileSelection.SelectionType != Utility_Controls.FileSelectionType.FilePath)
            {
                stMessage = "At the moment only File Path is supported";
                failedControl = _fileSelection.SelectionTypeControl;
                return false;
            }

            // check for valid values if necessary (disabled, if external import is to be used)
            if (!_cbImportFromConfiguration.Checked)
            {
                // check source parameter
                switch (_fileSelection.SelectionType)
                {
                    case Utility_Controls.FileSelectionType.FilePath:
                        this.UseFileFromVariable = false;
                        if (!_fileSelection.Validate(out stMessage, out failedControl)) { return false; }
                        break;
                    case Utility_Controls.FileSelectionType.TemporaryFile:
                        stMessage = Strings.TemporaryFileNotSupported;
                        failedControl = _fileSelection.SelectionTypeControl;
                        return false;
                    case Utility_Controls.FileSelectionType.UseVariable:
                        this.UseFileFromVariable = true;
                        break;
                }
            }

            // Embedded data is required when the box is ticked. An empty string, left by Reload or
            // by an export that never succeeded, fails here with the export button as the failed
            // control.
            if (_cbImportFromConfiguration.Checked && string.IsNullOrEmpty(_stObjectData))
            {
                stMessage = Strings.DataFromConfigurationButNoDataError;
                failedControl = _btnSelectionToConfig;
                return false;
            }

            ErrorReason = _errorSelection.SelectedErrorCondition; 
            FilePath = _fileSelection.FilePath;           
            ParentObjectPath = _selectParent.ObjectPath;

            UseDataFromConfiguration = _cbImportFromConfiguration.Checked;
            // Clearing the box empties the stored ObjectData, so data captured earlier does not
            // stay in the configuration.
            if (_cbImportFromConfiguration.Checked) { ObjectContent = _stObjectData; }
            else { ObjectContent = string.Empty; }

            return true;
        }

        private void UpdateControlStates()
        {
            // The two sources exclude each other: the file selector is usable only while the box
            // is clear, and the export button only while it is ticked.
            _fileSelection.Enabled = !_cbImportFromConfiguration.Checked;
            _btnSelectionToConfig.Enabled = _cbImportFromConfiguration.Checked;
        }

        private string ParentObjectPath
        {
            get { return this.GetConfigEntry("ObjectParent").Value; }
            set { this.GetConfigEntry("ObjectParent").Value = value; }
        }

        private bool UseFileFromVariable
        {
            get
            {
                bool b;
                // TryParse leaves b false when the entry is missing or is not "True" or "False" in
                // some casing, so an unset flag reads as false.
                Boolean.TryParse(this.GetConfigEntry("UseFileFromVariable").Value, out b);
                return b;
            }
            set { this.GetConfigEntry("UseFileFromVariable").Value = value.ToString(); }
        }

        private bool UseDataFromConfiguration
        {
            get
            {
                bool b;
                Boolean.TryParse(this.GetConfigEntry("DataFromConfiguration").Value, out b);
                return b;
            }
            set { this.GetConfigEntry("DataFromConfiguration").Value = value.ToString(); }
        }

        private string FilePath
        {
            get { return this.GetConfigEntry("SourceFileName").Value; }
            set { this.GetConfigEntry("SourceFileName").Value = value; }
        }

        private string ErrorReason
        {
            get { return this.GetConfigEntry("ErrorReason").Value; }
            set { this.GetConfigEntry("ErrorReason").Value = value; }
        }

        private string ObjectContent
        {
            get { return this.GetConfigEntry("ObjectData").Value; }
            set { this.GetConfigEntry("ObjectData").Value = value; }
        }

        private void _cbImportFromConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _btnSelectionToConfig_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing first removes an error icon left by an earlier click.
                _errorProvider.SetError(_btnSelectionToConfig, null);
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    _errorProvider.SetError(_btnSelectionToConfig, Strings.PrimaryProjectNecessaryMessage);
                    return;
                }

                ISVNode[] selectedObjects = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                // Exactly one selected node is required. No selection, or several nodes, puts an
                // error icon on the button instead of showing a message box.
                if((selectedObjects == null) || (selectedObjects.Length != 1))
                {
                    _errorProvider.SetError(_btnSelectionToConfig, Strings.OneSelectedObjectNecessary);
                    return;
                }

                // The node is exported into memory and the bytes are decoded to text, so the data
                // fits a string configuration entry.
                MemoryStream ms = new MemoryStream();
                ObjectExportImport.Export(selectedObjects[0], ms);
                _stObjectData = LoadObjectTestcase.DataInConfigurationEncoding.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the export is reported through the message
                // service, and _stObjectData keeps its previous value.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }
    }
}
