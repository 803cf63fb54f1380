/*
 * Edits three string configuration entries of a test action: the application name, a numeric state
 * code and a delay in milliseconds. The action constructor creates any missing entries, Reload
 * copies the entries into the controls, and SaveAndValidate writes the controls back. State codes
 * 1 to 5 map to one radio button each, and Stop with the exception box ticked is stored as "6".
 * The parameterless constructor leaves _action null, so Reload and SaveAndValidate rely on the
 * action constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMMonitoring
{
	public partial class AppState : UserControl, PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage
	{
		private ITestAction _action;

		public AppState()
		{
			InitializeComponent();
		}

		public AppState(ITestAction action)
			: this()
		{
			// Entries are added only when absent, so existing values survive, and only the delay
			// gets a default, "200".
			_action = action;

			// create missing configuration entries
			if (!_action.Configuration.Contains("ApplicationName"))
			{
				_action.Configuration.Add("ApplicationName");
			}
			if (!_action.Configuration.Contains("ApplicationState"))
			{
				_action.Configuration.Add("ApplicationState");
			}
			if (!_action.Configuration.Contains("ApplicationStateDelay"))
			{
				_action.Configuration.Add("ApplicationStateDelay");
				_action.Configuration["ApplicationStateDelay"].Value = "200";
			}
		}

        string stName = "Application State";
        #region ITestCaseConfiguratorPage Members

        public string PageName
		{
			get { return stName; }
		}

		public Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			_applicationNameTextBox.Text = _action.Configuration["ApplicationName"].Value.Trim();
			_delayTextBox.Text = _action.Configuration["ApplicationStateDelay"].Value;
			// Any unrecognised or empty code falls back to Run.
			switch (_action.Configuration["ApplicationState"].Value)
			{
					//1 = run, 2 = stop, 3 = halt on breakpoint, 4 = debug step, 5 = single cycle
				case "1":
					_applicationRunRadioButton.Checked = true;
					break;
				case "2":
					_applicationStopRadioButton.Checked = true;
					_exceptionCheckBox.Checked = false;
					break;
				case "3":
					_applicationHaltOnBpRadioButton.Checked = true;
					break;
				case "4":
					_applicationDebugStepRadioButton.Checked = true;
					break;
				case "5":
					_applicationSingleCycleRadioButton.Checked = true;
					break;
                //6 = stop with exception
                case "6":
                    // Checking Stop fires its CheckedChanged handler, which enables the exception
                    // box before it is ticked here.
                    _applicationStopRadioButton.Checked = true;
                    _exceptionCheckBox.Checked = true;
                    break;
				default:
					_applicationRunRadioButton.Checked = true;
					break;
			}
		}
        
        public  bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
        {
            stMessage = "";
            failedControl = null;
            try
            {
                // The trimmed name is written before the delay check, so it stays saved even when
                // validation then fails.
                ITestActionConfigurationEntry entry = _action.Configuration["ApplicationName"];
                entry.Value = _applicationNameTextBox.Text.Trim();
				
                int dummy;
				// The delay must parse as Int32: "200" passes, while "2.5" or "" fail. The text is
				// stored as typed, not the parsed number.
				if (!Int32.TryParse(_delayTextBox.Text, out dummy))
				{
					failedControl = _delayTextBox;
					stMessage = "Invalid number";
					return false;
				}
				_action.Configuration["ApplicationStateDelay"].Value = _delayTextBox.Text;
				//1 = run, 2 = stop, 3 = halt on breakpoint, 4 = debug step, 5 = single cycle
				entry = _action.Configuration["ApplicationState"];
				// The buttons are tested in order, and if none is checked, "1" (Run) is stored.
				if (_applicationRunRadioButton.Checked)
				{
					entry.Value = "1";
				}
				else if (_applicationStopRadioButton.Checked)
				{
					if (!_exceptionCheckBox.Checked)
					{
						entry.Value = "2";
					}
					else
					{
						entry.Value = "6";
					}
				}
				else if (_applicationHaltOnBpRadioButton.Checked)
				{
					entry.Value = "3";
				}
				else if (_applicationDebugStepRadioButton.Checked)
				{
					entry.Value = "4";
				}
				else if (_applicationSingleCycleRadioButton.Checked)
				{
					entry.Value = "5";
				}
				else
				{
					entry.Value = "1";
				}
				return true;
			}
			catch (Exception ex)
			{
				// Any exception while saving is reported by its message, pointing at the whole
				// page.
				stMessage = ex.Message;
				failedControl = this;
				return false;
			}
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// No standard command is reported as supported, whatever the Guid.
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		private void _applicationStopRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Keeps the exception box usable only while Stop is selected, since the designer
			// starts it disabled.
			if (_applicationStopRadioButton.Checked)
			{
				_exceptionCheckBox.Enabled = true;
			}
			else
			{
				_exceptionCheckBox.Enabled = false;
			}
		}
	}
}
