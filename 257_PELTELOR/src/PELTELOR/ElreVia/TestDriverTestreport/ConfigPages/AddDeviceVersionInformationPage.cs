/*
 * Edits a test action's settings for reading device version information: an object path picked
 * with a select-object control, a regex, a recursion depth and an alternatives flag. Reload copies
 * stored values into the controls, and Save writes them back under the keys "Path", "Regex",
 * "Depth" and "Alternatives". Validate maps configuration messages with those names back onto the
 * matching controls. Each control's Validating event runs SaveAndValidate, so leaving a field
 * saves and re-checks the whole action. Reload and Save need the constructor that takes an action;
 * the parameterless one leaves the data access and the select control null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_testreport_adddeviceversioninformation.htm")]
	public partial class AddDeviceVersionInformationPage : UserControl, ITestCaseConfiguratorPage2
	{
		#region Constructor

		public AddDeviceVersionInformationPage()
		{
			InitializeComponent();
		}

		public AddDeviceVersionInformationPage(ITestAction action)
			: this()
		{
			_action = action;
			
			_dataAccess = Helpers.CreateTestDataAccess(action);
			
			// The select control is created here, before InitiallizeSelectObject places it in row
			// 0, column 1 of the table.
			_selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
			
			InitiallizeSelectObject();
			
			// Negative padding pulls the error icon inward, over the right edge of the control.
			_errorProvider.SetIconPadding(_regExTextBox, -20);
			_errorProvider.SetIconPadding(_recursiveDepthComboBox, -30);
			
			// The designer wires the other three controls to this handler; this line wires the
			// control created at runtime.
			_selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
		}

		#endregion
		#region ITestCaseConfiguratorPage Members

		public string PageName => null;
		public Control Control => this;

		public void Reload()
		{
			_selectObjectControl.ObjectPath = _dataAccess.ReadString("Path", string.Empty);
			_regExTextBox.Text = _dataAccess.ReadString("Regex", string.Empty);
			_recursiveDepthComboBox.Text = _dataAccess.ReadString("Depth", "0");
			_showOtherInstalledVersionsCheckBox.Checked = _dataAccess.ReadBool("Alternatives", false);

			// An empty configuration means nothing has been stored yet, so saving right away
			// writes the defaults: empty path and regex, depth "0" and false.
			if (_action.Configuration.Count == 0)
			{
				Save();
			}

			// The outcome is discarded; the call runs only to mark faulty controls.
			Validate(out var _, out var _);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			
			// Saving first makes the validation below check the values now in the controls.
			Save();
			
			return Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}

		#endregion
		#region Private

		private void InitiallizeSelectObject()
		{
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
			
			_selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_tableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
			_tableLayoutPanel.SetColumnSpan(_selectObjectControl.Control, 2);
		}

		public void Save()
		{
			_dataAccess.UpdateString("Path", _selectObjectControl.ObjectPath);
			_dataAccess.UpdateString("Regex", _regExTextBox.Text);
			_dataAccess.UpdateString("Depth", _recursiveDepthComboBox.Text);
			_dataAccess.UpdateBool("Alternatives", _showOtherInstalledVersionsCheckBox.Checked);
		}

		public bool CanSave => true;

		/// <summary>
		/// All four error marks are cleared first so stale ones vanish. Every message with a known
		/// name marks its control, but only the first one fills stMessage and failedControl. For
		/// example, messages for Regex and then Path mark both controls, and the regex box is
		/// reported. Messages with other names are ignored and cannot make the result false.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			_selectObjectControl.SetError("");
			_errorProvider.SetError(_regExTextBox, "");
			_errorProvider.SetError(_recursiveDepthComboBox, "");
			_errorProvider.SetError(_showOtherInstalledVersionsCheckBox, "");

			ICollection<IMessage> messages;
			// Actions that validate themselves are asked directly; any other action goes through
			// the test runner.
			if (_action is IValidateableObject va)
			{
				va.Validate();
				messages = va.ValidationMessages;
			}
			else
			{
				messages = TestRunner.Instance.ValidateConfiguration(_action);
			}

			if (messages == null || messages.Count == 0)
				return true;

			foreach (var message in messages)
			{
				if (message is IConfigurationMessage cm)
				{
					switch (cm.Name)
					{
						case "Path":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _selectObjectControl.Control;
							}
							_selectObjectControl.SetError(cm.Text);
							break;
						case "Regex":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _regExTextBox;
							}
							_errorProvider.SetError(_regExTextBox, cm.Text);
							break;
						case "Depth":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _recursiveDepthComboBox;
							}
							_errorProvider.SetError(_recursiveDepthComboBox, cm.Text);
							break;
						case "Alternatives":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _showOtherInstalledVersionsCheckBox;
							}
							_errorProvider.SetError(_showOtherInstalledVersionsCheckBox, cm.Text);
							break;
					}
				}
			}
			return failedControl == null;
		}

		/// <summary>
		/// Cancel is never set, so focus can leave a field even when its value fails validation.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			SaveAndValidate(out string _, out var _);
		}

		#endregion
		#region Member

		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		private readonly ISelectObjectControl _selectObjectControl;

		#endregion
	}
}
