// Written for this build: the page of LoadProject (not shipped with 259): the project file, how version compatibility and
// the storage format are handled, and the messages expected while it loads.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class SelectProjectToLoad : UserControl, ITestCaseConfiguratorPage
    {
        readonly ITestAction _action;
        readonly IMessageHandlingControl _msgHandlingControl;
        readonly TextBox _projectTextBox = new TextBox { Dock = DockStyle.Top };
        readonly ComboBox _versionCompatibilityComboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly CheckBox _storageFormatCheckBox = new CheckBox { Text = "Show storage format warning", Dock = DockStyle.Top };
        readonly CheckBox _newestStorageCheckBox = new CheckBox { Text = "Update to the newest storage format", Dock = DockStyle.Top };
        readonly CheckBox _disableInspectionCheckBox = new CheckBox { Text = "Disable project inspection", Dock = DockStyle.Top };
        LoadProjectModel _dataModel;

        public SelectProjectToLoad(ITestAction action)
        {
            _action = action;
            _versionCompatibilityComboBox.Items.AddRange(TMBaseHelper.AllCompatibilityItems());
            _msgHandlingControl = APEnvironment.CreateMessageHandlingControl();
            _msgHandlingControl.Control.Dock = DockStyle.Fill;
            Controls.Add(_msgHandlingControl.Control);
            Controls.Add(_disableInspectionCheckBox);
            Controls.Add(_newestStorageCheckBox);
            Controls.Add(_storageFormatCheckBox);
            Controls.Add(_versionCompatibilityComboBox);
            Controls.Add(new Label { Text = "Version compatibility:", Dock = DockStyle.Top });
            Controls.Add(_projectTextBox);
            Controls.Add(new Label { Text = "Project file:", Dock = DockStyle.Top });
        }

        public string PageName => null;

        public Control Control => this;

        public void Reload()
        {
            _dataModel = new LoadProjectModel();
            _dataModel.Load(TMBaseHelper.CreateDataWrapper(_action));
            _projectTextBox.Text = _dataModel.ProjectPath;
            _storageFormatCheckBox.Checked = _dataModel.ShowStorageFormatWarning;
            _newestStorageCheckBox.Checked = _dataModel.UseNewestStorageVersion;
            _disableInspectionCheckBox.Checked = _dataModel.DisableProjectInspection;
            for (int i = 0; i < _versionCompatibilityComboBox.Items.Count; i++)
            {
                if (((CompatibilityItem)_versionCompatibilityComboBox.Items[i]).Compatibility == _dataModel.VersionCompatibility)
                    _versionCompatibilityComboBox.SelectedIndex = i;
            }
            _msgHandlingControl.ExpectedMessages = _dataModel.ExpectedMessages;
            _msgHandlingControl.UnknownMessageHandling = _dataModel.UnknownMessageHandling;
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            if (string.IsNullOrWhiteSpace(_projectTextBox.Text))
            {
                stMessage = "No project file given!";
                failedControl = _projectTextBox;
                return false;
            }
            _dataModel.ProjectPath = _projectTextBox.Text;
            _dataModel.ShowStorageFormatWarning = _storageFormatCheckBox.Checked;
            _dataModel.UseNewestStorageVersion = _newestStorageCheckBox.Checked;
            _dataModel.DisableProjectInspection = _disableInspectionCheckBox.Checked;
            if (_versionCompatibilityComboBox.SelectedItem is CompatibilityItem item)
                _dataModel.VersionCompatibility = item.Compatibility;
            _dataModel.UnknownMessageHandling = _msgHandlingControl.UnknownMessageHandling;
            _dataModel.Save(TMBaseHelper.CreateDataWrapper(_action));
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
            => commandGuid == StandardCommandGuids.GUID_EDITDELETE && _msgHandlingControl.Control.ContainsFocus;

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (CanExecuteStandardCommand(commandGuid))
                _msgHandlingControl.ExecuteEditDelete();
        }
    }
}
