/*
 * Edits one test action's configuration: an application name, a delay, a timeout, an expected
 * application state and an exception flag. These are stored as named string and bool entries
 * through a data-access object built from the action. Reload copies the stored entries into the
 * controls. Save writes the controls back and removes entries whose text is empty. Validate asks
 * the action, or the test runner, for validation messages and maps them by entry name onto error
 * icons. Each input control's Validating event runs Save and then Validate, so the stored
 * configuration follows edits as focus leaves a control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_online_checkapplicationstate.htm")]
    public partial class CheckApplicationStatePage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// The action whose configuration is edited; Reload checks whether its configuration is
        /// empty and Validate validates it.
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// Created once from the action; every read and write of configuration entries goes through
        /// it, so Reload and Save need the constructor that takes an action.
        /// </summary>
        private readonly ITestDataAccess _dataAccess;

        /// <summary>
        /// Used by Designer only.
        /// </summary>
        public CheckApplicationStatePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the application list from the primary project before any entries are loaded;
        /// Reload is a separate call.
        /// </summary>
        public CheckApplicationStatePage(ITestAction action)
            : this()
        {
            this._action = action;
            this._dataAccess = Helpers.CreateTestDataAccess(action);

            this.UpdateApplications(APEnvironment.Engine.Projects.PrimaryProject);

            // Negative padding moves each error icon inward so it overlaps the control's right
            // edge instead of sitting beside it.
            _errorProvider.SetIconPadding(_applicationComboBox, -30);
            _errorProvider.SetIconPadding(_timeoutTextBox, -20);
            _errorProvider.SetIconPadding(_delayTextBox, -20);
            _errorProvider.SetIconPadding(_applicationStateGroupBox, -20);
        }

        public string PageName => null;

        public Control Control => this;

        public void Reload()
        {
            string appName = _dataAccess.ReadString("ApplicationName", null);
            // A missing or empty name and the stored marker both select the localized
            // active-application entry; any other name is set as Text, so a name not in the list
            // still shows.
            if (string.IsNullOrEmpty(appName) || appName.Equals("<ActiveApplication>"))
                _applicationComboBox.SelectedItem = Strings.ComboBox_ActiveApplication;
            else
                _applicationComboBox.Text = appName;

            // Missing delay and timeout read as empty text, which mirrors Save removing these
            // entries when their boxes are empty.
            string stDelay = _dataAccess.ReadString("ApplicationStateDelay", string.Empty);
            _delayTextBox.Text = stDelay;

            string stTimeout = _dataAccess.ReadString("ApplicationStateTimeout", string.Empty);
            _timeoutTextBox.Text = stTimeout;

            ApplicationState appState;
            // A missing entry reads as Stop; text that does not parse also falls back to Stop, and
            // Stop itself lands in the default branch.
            if (Enum.TryParse(_dataAccess.ReadString("ApplicationState", ApplicationState.Stop.ToString()), out appState))
            {
                switch (appState)
                {
                    case ApplicationState.Running:
                        _appStateRunRadioButton.Checked = true;
                        break;
                    case ApplicationState.HaltOnBreakpoint:
                        _appStateHaltOnBPRadioButton.Checked = true;
                        break;
                    case ApplicationState.DebugStep:
                        _appStateDebugStepRadioButton.Checked = true;
                        break;
                    case ApplicationState.SingleCycle:
                        _appStateSingleCycleRadioButton.Checked = true;
                        break;
                    default:
                        _appStateStopRadioButton.Checked = true;
                        break;
                }
            }
            else
                _appStateStopRadioButton.Checked = true;

            // The exception flag only applies to the Stop state, so it is loaded only then; for
            // other states the box keeps whatever it already shows.
            _appStateExceptionCheckBox.Enabled = _appStateStopRadioButton.Checked;
            if (_appStateStopRadioButton.Checked)
                _appStateExceptionCheckBox.Checked = _dataAccess.ReadBool("ExceptionOccured", false);


            // save page to set default values
            if (_action.Configuration.Count == 0)
                Save();

            // Run only to refresh the error icons; the message and failed control are discarded.
            string stMessage;
            Control failedControl;
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Saves first, so validation judges the values currently in the controls rather than the
        /// last stored ones.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            this.Save();

            return this.Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// No standard commands are supported; ExecuteStandardCommand throws if it is called
        /// anyway.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        /// <summary>
        /// Rebuilds the list with the active-application entry first and then the project's
        /// applications, and reselects the item that was selected before; a null project leaves
        /// only the active-application entry.
        /// </summary>
        private void UpdateApplications(IProject project)
        {
            object selectedApp = _applicationComboBox.SelectedItem;
            _applicationComboBox.Items.Clear();

            _applicationComboBox.Items.Add(Strings.ComboBox_ActiveApplication);
            if (project != null)
                _applicationComboBox.Items.AddRange(Utilities.GetAllApplications(project.Handle));

            _applicationComboBox.SelectedItem = selectedApp;
        }

        /// <summary>
        /// Wired only to the Stop button; CheckedChanged fires both when it becomes checked and
        /// when it becomes unchecked, so every state change passes through here.
        /// </summary>
        private void OnApplicationStateChanged(object sender, EventArgs e)
        {
            _appStateExceptionCheckBox.Enabled = _appStateStopRadioButton.Checked;
        }

        /// <summary>
        /// Refreshes on each drop-down so that applications added to the project since the last
        /// refresh appear.
        /// </summary>
        private void _applicationComboBox_DropDown(object sender, EventArgs e)
        {
            this.UpdateApplications(APEnvironment.Engine.Projects.PrimaryProject);
        }

        public void Save()
        {
            // The localized display entry is stored as the fixed marker that Reload recognizes, so
            // the stored value does not depend on the UI language.
            if (_applicationComboBox.Text.Equals(Strings.ComboBox_ActiveApplication))
                _dataAccess.UpdateString("ApplicationName", "<ActiveApplication>");
            else
                _dataAccess.UpdateString("ApplicationName", _applicationComboBox.Text);

            // Empty text removes the entry rather than storing an empty string.
            if (!string.IsNullOrEmpty(_delayTextBox.Text))
                _dataAccess.UpdateString("ApplicationStateDelay", _delayTextBox.Text);
            else
                _dataAccess.Remove("ApplicationStateDelay");

            if (!string.IsNullOrEmpty(_timeoutTextBox.Text))
                _dataAccess.UpdateString("ApplicationStateTimeout", _timeoutTextBox.Text);
            else
                _dataAccess.Remove("ApplicationStateTimeout");

            ApplicationState appState;
            // If no button is checked, the state falls back to Stop.
            if (_appStateRunRadioButton.Checked)
                appState = ApplicationState.Running;
            else if (_appStateStopRadioButton.Checked)
                appState = ApplicationState.Stop;
            else if (_appStateHaltOnBPRadioButton.Checked)
                appState = ApplicationState.HaltOnBreakpoint;
            else if (_appStateDebugStepRadioButton.Checked)
                appState = ApplicationState.DebugStep;
            else if (_appStateSingleCycleRadioButton.Checked)
                appState = ApplicationState.SingleCycle;
            else
                appState = ApplicationState.Stop; // default

            _dataAccess.UpdateString("ApplicationState", appState.ToString());
            // The exception flag is kept only for Stop; for any other state it is removed so that
            // an old flag does not remain stored.
            if (_appStateStopRadioButton.Checked)
                this._dataAccess.UpdateBool("ExceptionOccured", _appStateExceptionCheckBox.Checked);
            else
                _dataAccess.Remove("ExceptionOccured");
        }


        public bool CanSave
        {
            get { return true; }
        }


        /// <summary>
        /// Clears all four error icons first, so that errors fixed since the last run disappear.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            _errorProvider.SetError(_applicationComboBox, "");
            _errorProvider.SetError(_timeoutTextBox, "");
            _errorProvider.SetError(_delayTextBox, "");
            _errorProvider.SetError(_applicationStateGroupBox, "");

            ICollection<IMessage> validationMessages;
            // Uses the action's own validation when it supports it, otherwise the test runner's
            // validation of the action.
            IValidateableObject validateableObject = this._action as IValidateableObject;
            if (validateableObject != null)
            {
                validateableObject.Validate();
                validationMessages = validateableObject.ValidationMessages;
            }
            else
                validationMessages = TestRunner.Instance.ValidateConfiguration(this._action);
            // Null or no messages counts as valid; the icons were already cleared above.
            if (validationMessages == null || validationMessages.Count == 0)
                return true;

            // Both state messages and exception-flag messages share the group box's single icon,
            // so they are collected here and joined with newlines.
            List<string> applicationStateMessages = new List<string>();
            // Messages that are not configuration messages, or that name another entry, are
            // ignored; if only such messages arrive, the method still returns true.
            foreach (var iValidationMessage in validationMessages)
            {
                IConfigurationMessage validationMessageLocal = iValidationMessage as IConfigurationMessage;
                if(validationMessageLocal != null)
                    switch (validationMessageLocal.Name)
                    {
                        case "ApplicationName":
                            // The first matching message in collection order fixes stMessage and
                            // failedControl; later ones only set icons. For example, a delay error
                            // followed by a timeout error reports the delay text and the delay
                            // box.
                            if (failedControl == null)
                            {
                                stMessage = validationMessageLocal.Text;
                                failedControl = _applicationComboBox;
                            }
                            _errorProvider.SetError(_applicationComboBox, validationMessageLocal.Text);
                            break;
                        case "ApplicationStateDelay":
                            if (failedControl == null)
                            {
                                stMessage = validationMessageLocal.Text;
                                failedControl = _delayTextBox;
                            }
                            _errorProvider.SetError(_delayTextBox, validationMessageLocal.Text);
                            break;
                        case "ApplicationStateTimeout":
                            if (failedControl == null)
                            {
                                stMessage = validationMessageLocal.Text;
                                failedControl = _timeoutTextBox;
                            }
                            _errorProvider.SetError(_timeoutTextBox, validationMessageLocal.Text);
                            break;
                        case "ApplicationState":
                            if (failedControl == null)
                            {
                                stMessage = validationMessageLocal.Text;
                                failedControl = _applicationStateGroupBox;
                            }
                            applicationStateMessages.Add(validationMessageLocal.Text);
                            break;
                        case "ExceptionOccured":
                            if (failedControl == null)
                            {
                                stMessage = validationMessageLocal.Text;
                                failedControl = _applicationStateGroupBox;
                            }
                            applicationStateMessages.Add(validationMessageLocal.Text);
                            break;
                    }
            }
            if (applicationStateMessages.Count > 0)
                _errorProvider.SetError(_applicationStateGroupBox, String.Join("\n", applicationStateMessages));

            // Valid exactly when no message matched one of the five entry names.
            return failedControl == null;
        }

        /// <summary>
        /// The results are ignored and e.Cancel is never set, so focus can leave a control even
        /// when validation fails; errors show only as icons.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string dummyString;
            Control dummyControl;
            SaveAndValidate(out dummyString, out dummyControl);
        }
    }
}
