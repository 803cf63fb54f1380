/*
 * Edits the settings of a device-parameter read in a test case: a DeviceParameterControl stacked
 * above fields for the expected value, the timeout and an output variable. Reload copies the
 * stored values into the controls. SaveAndValidate writes them back through the same data access
 * and stops at the first field that fails. Only the constructor taking an action sets that data
 * access. ElementAdapter wraps a data element so that its visible name appears wherever the object
 * is shown as text.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	public class ElementAdapter
	{
		readonly PELTELOR.ElreVia.DeviceObject.IDataElement _element;

		public ElementAdapter(PELTELOR.ElreVia.DeviceObject.IDataElement element)
		{
			_element = element;
		}

		public string VisibleName
		{
			get { return _element.VisibleName; }
		}

		public override string ToString()
		{
			return VisibleName;
		}

		public string Identifier
		{
			get { return _element.Identifier; }
		}
	}

	[AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_f_test_driver_devices.htm")]
	public partial class ReadDeviceParameterPage : UserControl, ITestCaseConfiguratorPage
	{
		readonly ITestAction _action;
		readonly ITestDataAccess _dataAccess;
		DeviceParameterControl _deviceParameter;

		public ReadDeviceParameterPage()
		{
			InitializeComponent();
			_deviceParameter = new DeviceParameterControl();
			SuspendLayout();
			Controls.Add(_deviceParameter);
			_deviceParameter.AutoSize = true;
			// With both docked Top, the parameter control added later is docked first and sits
			// above the group box. AutoSize lets it take only the height it needs.
			_deviceParameter.Dock = DockStyle.Top;
			this._checkOnlineParameterGroupBox.Dock = DockStyle.Top;
			ResumeLayout();
		}

		public ReadDeviceParameterPage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);
		}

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
			_deviceParameter.Reload(_dataAccess);
			_expectedValueTextBox.Text = _dataAccess.ReadString("Value", String.Empty);
			// Timeout defaults to 200 when none is stored. A stored value outside the
			// NumericUpDown's range makes the Value setter throw.
			_timeoutNumericUpDown.Value = _dataAccess.ReadInt("Timeout", 200);
			_readToVariableTextBox.Text = _dataAccess.ReadString("OutputVar", String.Empty);
		}

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

			// The parameter control is saved and validated first, and its message and failing
			// control are passed straight out on failure.
			if (!_deviceParameter.SaveAndValidate(_dataAccess, out stMessage, out failedControl))
			{
				return false;
			}
			
			// An empty expected value removes the key rather than storing an empty string, so the
			// next Reload falls back to String.Empty.
			if (!String.IsNullOrEmpty(_expectedValueTextBox.Text))
			{
				if (!APEnvironment.SaveGuiToConfigHelper.SaveTextBox(_dataAccess, _expectedValueTextBox, "Value", out stMessage, out failedControl, _errorProvider)) 
					return false;
			}
			else
				_dataAccess.Remove("Value");

			// Unlike the two text fields, the timeout is written on every save.
			if (!APEnvironment.SaveGuiToConfigHelper.SaveNumericUpDown(_dataAccess, _timeoutNumericUpDown, "Timeout", true, true, out stMessage, out failedControl, _errorProvider)) 
				return false;

			if (!String.IsNullOrEmpty(_readToVariableTextBox.Text))
			{
				if (!APEnvironment.SaveGuiToConfigHelper.SaveTextBox(_dataAccess, _readToVariableTextBox, "OutputVar", out stMessage, out failedControl, _errorProvider)) 
					return false;
			}
			else
				_dataAccess.Remove("OutputVar");
            
            return true;
        }

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
	}
}
