/*
 * Edits the configuration of a shell-command test action: a device selector, command and timeout
 * boxes, a three-way choice of how to check the output, an expected-result box and an
 * output-variable box. Reload copies stored keys from the action's data access into the controls,
 * and Save writes them back under the same keys. Each editing control's Validating event runs
 * SaveAndValidate, so every edit is stored at once and the error icons are refreshed. Validate
 * takes its messages from the action, or from a static checker, and routes each one to the control
 * whose key it names.
 */
#region Using Directives

using PELTELOR.ElreVia.Controls;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls.SelectObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.Messages;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

#endregion // Using Directives

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_executeshellcommand.htm")]
    public partial class ExecuteShellCommandPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// Set only by the constructor that takes an action, as are the other two fields; Reload,
        /// Save and Validate need an instance built that way.
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// Key/value view of the action's configuration; Reload reads it, Save writes it and
        /// Validate checks what it holds.
        /// </summary>
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// Device picker created at runtime instead of by the designer, placed in row 0, column 1
        /// of the main table.
        /// </summary>
        private readonly ISelectObjectControl _selectObjectControl;

        public ExecuteShellCommandPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent first, which InitiallizeSelectObject needs
        /// because it adds into _mainTableLayoutPanel.
        /// </summary>
        public ExecuteShellCommandPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);

            _selectObjectControl = APEnvironment.CreateSelectObjectControl();
            InitiallizeSelectObject();

            // A negative padding of -20 moves each error icon 20 pixels toward its text box, so it
            // overlaps the box's right edge.
            _errorProvider.SetIconPadding(_commandTextBox, -20);
            _errorProvider.SetIconPadding(_timeoutTextBox, -20);
            _errorProvider.SetIconPadding(_expectedResultTextBox, -20);
            _errorProvider.SetIconPadding(_saveResultTextBox, -20);

            // The designer only wires its own controls, so the runtime selector gets the same
            // save-and-validate hook here.
            _selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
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
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("DeviceName", string.Empty);
            _commandTextBox.Text = _dataAccess.ReadString("ShellCommand", string.Empty);
            // A missing timeout key shows "500".
            _timeoutTextBox.Text = _dataAccess.ReadString("Timeout", "500");

            // String compare takes precedence over regex compare. If neither is stored, the ignore
            // flag decides, defaulting to true. A stored IgnoreResult of false with no compare
            // flag checks no button, and Save then treats that as ignore.
            if (_dataAccess.ReadBool("StringCompare", false))
            {
                _resultMatchStringRadioButton.Checked = true;
            }
            else if (_dataAccess.ReadBool("RegexCompare", false))
            {
                _resultMatchRegexRadioButton.Checked = true;
            }
            else
            {
                // Setting Checked raises CheckedChanged, which enables or disables the
                // expected-result box and sets the info text.
                _resultDoNotCheckRadioButton.Checked = _dataAccess.ReadBool("IgnoreResult", true);
            }
            _expectedResultTextBox.Text = _dataAccess.ReadString("ExpectedResult", string.Empty);
            _saveResultTextBox.Text = _dataAccess.ReadString("OutputVar", string.Empty);

            // A new action has no keys yet, so the values just shown (for example Timeout "500"
            // and IgnoreResult true) are stored before validation reads them.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }

            string message;
            Control failedControl;
            // The result is discarded; the call only refreshes the error icons for the loaded
            // values.
            Validate(out message, out failedControl);
        }

		/// <summary>
		/// Save must come first because Validate checks the stored configuration, not the controls.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			Save();

			return Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Supports no standard commands, matching ExecuteStandardCommand, which always throws.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        private void InitiallizeSelectObject()
        {
            // Only device objects can be picked.
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
            _selectObjectControl.Control.Anchor = ((System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right));

            _mainTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
        }

        private void ResultRadioButtons_CheckedChanged(object sender, EventArgs e)
        {
            // The expected result can only be edited when a comparison mode is selected.
            _expectedResultTextBox.Enabled = !_resultDoNotCheckRadioButton.Checked;

            if(_resultMatchRegexRadioButton.Checked)
            {
                _infoLabel.Text = Strings.ExecuteShellCommandSaveRegexMatch;
            }
            else
            {
                _infoLabel.Text = Strings.ExecuteShellCommandSaveStringOutput;
            }
        }

        public void Save()
        {
            _dataAccess.UpdateString("DeviceName", _selectObjectControl.ObjectPath);
            _dataAccess.UpdateString("ShellCommand", _commandTextBox.Text);
            _dataAccess.UpdateString("Timeout", _timeoutTextBox.Text);

            // Exactly one of the three flags is kept and the other two are removed, so Reload's
            // precedence restores the same button. ExpectedResult is stored only for the two
            // compare modes.
            if (_resultDoNotCheckRadioButton.Checked)
            {
                _dataAccess.UpdateBool("IgnoreResult", true);
                _dataAccess.Remove("StringCompare");
                _dataAccess.Remove("RegexCompare");
                _dataAccess.Remove("ExpectedResult");
            }
            else if (_resultMatchStringRadioButton.Checked)
            {
                _dataAccess.UpdateBool("StringCompare", true);
                _dataAccess.Remove("IgnoreResult");
                _dataAccess.Remove("RegexCompare");
                _dataAccess.UpdateString("ExpectedResult", _expectedResultTextBox.Text);
            }
            else if (_resultMatchRegexRadioButton.Checked)
            {
                _dataAccess.UpdateBool("RegexCompare", true);
                _dataAccess.Remove("IgnoreResult");
                _dataAccess.Remove("StringCompare");
                _dataAccess.UpdateString("ExpectedResult", _expectedResultTextBox.Text);
            }
            else
            {
                _dataAccess.UpdateBool("IgnoreResult", true);
                _dataAccess.Remove("StringCompare");
                _dataAccess.Remove("RegexCompare");
                _dataAccess.Remove("ExpectedResult");
            }

            // An empty output variable removes the key instead of storing an empty string.
            if (!string.IsNullOrEmpty(_saveResultTextBox.Text))
            {
                _dataAccess.UpdateString("OutputVar", _saveResultTextBox.Text);
            }
            else
            {
                _dataAccess.Remove("OutputVar");
            }
        }

        public bool CanSave
        {
            get { return true; }
        }

        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Every control's error is cleared first, so a field that is now valid loses a stale
            // icon.
            _selectObjectControl.SetError("");
            _errorProvider.SetError(_commandTextBox, "");
            _errorProvider.SetError(_timeoutTextBox, "");
            _errorProvider.SetError(_resultDoNotCheckRadioButton, "");
            _errorProvider.SetError(_resultMatchStringRadioButton, "");
            _errorProvider.SetError(_resultMatchRegexRadioButton, "");
            _errorProvider.SetError(_expectedResultTextBox, "");
            _errorProvider.SetError(_saveResultTextBox, "");

            ICollection<IMessage> messages;
            // The action's own validation is used when it supports it; otherwise the static check
            // for this action type runs against its configuration.
            IValidateableObject objectToValidate = _action as IValidateableObject;
            if(objectToValidate != null)
            {
                objectToValidate.Validate();
                messages = objectToValidate.ValidationMessages;
            }
            else
            {
                messages = TestActionExecuteShellCommand.ValidateConfiguration(_action);
            }

            // Null or empty messages mean the configuration is valid.
            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            IConfigurationMessage configMessage;
            // Each recognised message marks its control, but only the first one sets stMessage and
            // failedControl. For example, a Timeout message followed by a ShellCommand message
            // marks both boxes and reports the timeout text with _timeoutTextBox.
            foreach (IMessage message in messages)
            {
                configMessage = message as IConfigurationMessage;
                // Messages that carry no configuration key name cannot be mapped to a control and
                // are skipped.
                if (configMessage == null)
                    continue;

                switch (configMessage.Name)
                {
                    case "DeviceName":
                        if (failedControl == null)
                        {
                            stMessage = configMessage.Text;
                            failedControl = _selectObjectControl.Control;
                        }
                        _selectObjectControl.SetError(configMessage.Text);
                        break;

                    case "ShellCommand":
                        if (failedControl == null)
                        {
                            stMessage = configMessage.Text;
                            failedControl = _commandTextBox;
                        }
                        _errorProvider.SetError(_commandTextBox, configMessage.Text);
                        break;

                    case "Timeout":
                        if (failedControl == null)
                        {
                            stMessage = configMessage.Text;
                            failedControl = _timeoutTextBox;
                        }
                        _errorProvider.SetError(_timeoutTextBox, configMessage.Text);
                        break;

                    case "IgnoreResult":
                        if (failedControl == null)
                        {
                            stMessage = configMessage.Text;
                            failedControl = _resultDoNotCheckRadioButton;
                        }
                        _errorProvider.SetError(_resultDoNotCheckRadioButton, configMessage.Text);
                        break;

                    case "StringCompare":
                        if (failedControl == null)
                        {
                            stMessage = configMessage.Text;
                            failedControl = _resultMatchStringRadioButton;
                        }
                        _errorProvider.SetError(_resultMatchStringRadioButton, configMessage.Text);
                        break;

                    case "RegexCompare":
                        if (failedControl == null)
                        {
                            stMessage = configMessage.Text;
                            failedControl = _resultMatchRegexRadioButton;
                        }
                        _errorProvider.SetError(_resultMatchRegexRadioButton, configMessage.Text);
                        break;

                    case "ExpectedResult":
                        if (failedControl == null)
                        {
                            stMessage = configMessage.Text;
                            failedControl = _expectedResultTextBox;
                        }
                        _errorProvider.SetError(_expectedResultTextBox, configMessage.Text);
                        break;

                    case "OutputVar":
                        if (failedControl == null)
                        {
                            stMessage = configMessage.Text;
                            failedControl = _saveResultTextBox;
                        }
                        _errorProvider.SetError(_saveResultTextBox, configMessage.Text);
                        break;

                    // Names that match no control do not count as failures.
                    default:
                        break;
                }
            }

            // True when every message was skipped or unrecognised, even if some were returned.
            return failedControl == null;
        }

        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string err;
			Control failedControl;
			// Cancel is never set, so focus can still leave an invalid field; problems show only
			// as error icons.
			SaveAndValidate(out err, out failedControl);
		}
    }
}
