using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
    /// <summary>The page of AddEngineeringToolInformation: the version name, and whether plug-ins (with a filter) and packages are listed.</summary>
    public class AddEngineeringToolInformationPage : ConfigPageBase
    {
        readonly TextBox _versionNameTextBox = new TextBox();
        readonly CheckBox _logPlugInsCheckBox = new CheckBox { AutoSize = true };
        readonly TextBox _plugInsFilterTextBox = new TextBox();
        readonly CheckBox _logPackagesCheckBox = new CheckBox { AutoSize = true };

        public AddEngineeringToolInformationPage(ITestAction action)
            : base(action)
        {
            AddRow(TestActionAddEngineeringToolInformation.CFG_VERSIONNAME, Strings.Description_CFG_VERSIONNAME, _versionNameTextBox);
            AddRow(TestActionAddEngineeringToolInformation.CFG_LOGPLUGINS, Strings.Description_CFG_LOGPLUGINS, _logPlugInsCheckBox);
            AddRow(TestActionAddEngineeringToolInformation.CFG_PLUGINSFILTER, Strings.Description_CFG_PLUGINSFILTER, _plugInsFilterTextBox);
            AddRow(TestActionAddEngineeringToolInformation.CFG_LOGPACKAGES, Strings.Description_CFG_LOGPACKAGES, _logPackagesCheckBox);
            _logPlugInsCheckBox.CheckedChanged += (sender, e) => _plugInsFilterTextBox.Enabled = _logPlugInsCheckBox.Checked;
        }

        protected override void Load(ITestDataAccess dataAccess)
        {
            _versionNameTextBox.Text = dataAccess.ReadString(TestActionAddEngineeringToolInformation.CFG_VERSIONNAME, string.Empty);
            _logPlugInsCheckBox.Checked = dataAccess.ReadBool(TestActionAddEngineeringToolInformation.CFG_LOGPLUGINS, false);
            _plugInsFilterTextBox.Text = dataAccess.ReadString(TestActionAddEngineeringToolInformation.CFG_PLUGINSFILTER, string.Empty);
            _logPackagesCheckBox.Checked = dataAccess.ReadBool(TestActionAddEngineeringToolInformation.CFG_LOGPACKAGES, false);
            _plugInsFilterTextBox.Enabled = _logPlugInsCheckBox.Checked;
        }

        public override void Save()
        {
            _dataAccess.UpdateString(TestActionAddEngineeringToolInformation.CFG_VERSIONNAME, _versionNameTextBox.Text);
            _dataAccess.UpdateBool(TestActionAddEngineeringToolInformation.CFG_LOGPLUGINS, _logPlugInsCheckBox.Checked);
            _dataAccess.UpdateString(TestActionAddEngineeringToolInformation.CFG_PLUGINSFILTER, _plugInsFilterTextBox.Text);
            _dataAccess.UpdateBool(TestActionAddEngineeringToolInformation.CFG_LOGPACKAGES, _logPackagesCheckBox.Checked);
        }
    }
}
