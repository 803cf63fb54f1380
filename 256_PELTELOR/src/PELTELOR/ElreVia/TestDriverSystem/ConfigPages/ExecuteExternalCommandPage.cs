/*
 * Shows and edits the settings of an external-command test action, reading them from `_dataAccess`
 * into the controls and writing them back under fixed keys such as "Command", "ExitCode" and
 * "StdOut". Two check boxes choose the mode. With only-start on, the result fields are replaced by
 * a process-out variable. With check-previous on, the command fields are replaced by a process-in
 * variable. `Reload` fills the controls, then runs the `Update*` methods to set enabled states and
 * label texts, then validates. Every input's `Validating` event runs `Save` and then `Validate`,
 * so the stored configuration and the error icons follow each edit as focus leaves a control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
    /// <summary>
    /// ExecuteExternalCommand testing action configuration user interface
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_system_executeexternalcommand.htm")]
    public partial class ExecuteExternalCommandPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// The action being configured. `Reload` reads its `Configuration.Count`, and `Validate`
        /// asks it, or `TestRunner`, for messages. It stays null with the parameterless
        /// constructor, so `Reload`, `Save` and `Validate` need the other constructor.
        /// </summary>
        readonly ITestAction _action;
        /// <summary>
        /// Every read, write and removal of a configuration key goes through this object. It is
        /// built once from the action in the constructor.
        /// </summary>
        readonly ITestDataAccess _dataAccess;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExecuteExternalCommandPage()
        {
            // Creates the controls and wires their `CheckedChanged` and `Validating` handlers to
            // the methods below.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="action">action to configure</param>
        public ExecuteExternalCommandPage(ITestAction action)
            : this()
        {
            _action = action;
            // Obtained through a helper rather than built here.
            _dataAccess = Helpers.CreateTestDataAccess(action);
            // Layout is suspended while the column widths are synchronized, so the tables are not
            // laid out again after each call.
            SuspendLayout();
            var syncWidth = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth);
            // Column 0 holds the labels of both tables. Registering both tables lines up their
            // label columns across the two group boxes.
            syncWidth.AddTable(_commandTableLayoutPanel, 0);
            syncWidth.AddTable(_resultTableLayoutPanel, 0);
            // The flow panel sits in column 0 of the result table but spans two columns, so it is
            // kept out of the column-0 width sync.
            syncWidth.ExcludeControl(_resultFlowLayoutPanel);
            syncWidth.Update();
            ResumeLayout();

            // A negative `ErrorProvider` icon padding draws the error icon 20 pixels back over the
            // right edge of the text box instead of beside it. The same value is used for all nine
            // text boxes.
            _errorProvider.SetIconPadding(_cmdExecutableTextBox, -20);
            _errorProvider.SetIconPadding(_cmdArgumentsTextBox, -20);
            _errorProvider.SetIconPadding(_cmdWorkDirTextBox, -20);
            _errorProvider.SetIconPadding(_cmdSaveProcessTextBox, -20);
            _errorProvider.SetIconPadding(_checkPreviousTextBox, -20);
            _errorProvider.SetIconPadding(_resultWaitForExitTextBox, -20);
            _errorProvider.SetIconPadding(_resultExitCodeTextBox, -20);
            _errorProvider.SetIconPadding(_resultSaveStdoutToTextBox, -20);
            _errorProvider.SetIconPadding(_resultConformsTextBox, -20);
        }

        #region ITestConfiguratorPage Members
        /// <inheritdoc/>
        public string PageName => null;

        /// <inheritdoc/>
        public Control Control => this;

        /// <inheritdoc/>
        public void Reload()
        {
            // Read first because it decides whether the command fields are loaded at all. `Save`
            // removes them while check-previous is active.
            _checkPreviousCheckBox.Checked = _dataAccess.ReadBool("CheckPrevious", false);
            if (!_checkPreviousCheckBox.Checked)
            {
                _cmdExecutableTextBox.Text = _dataAccess.ReadString("Command", string.Empty);
                _cmdArgumentsTextBox.Text = _dataAccess.ReadString("Arguments", string.Empty);
                _cmdWorkDirTextBox.Text = _dataAccess.ReadString("WorkingDirectory", string.Empty);
            }
            // Setting `Checked` here can raise `CheckedChanged` and run the update methods before
            // the remaining fields are filled. The explicit update calls below settle the final
            // state.
            _cmdOnlyStartCheckBox.Checked = _dataAccess.ReadBool("IgnoreExitTimeout", false);
            // Loaded in both modes. It means a wait-for-exit time normally and a delay when
            // only-start is on; see `UpdateOnlyStart`.
            _resultWaitForExitTextBox.Text = _dataAccess.ReadString("WaitForExit", string.Empty);
            // Mirrors `Save`: in only-start mode only the process-out variable is stored, and the
            // result keys have been removed.
            if (_cmdOnlyStartCheckBox.Checked)
            {
                _cmdSaveProcessTextBox.Text = _dataAccess.ReadString("ProcessOutVariable", string.Empty);
            }
            else
            {
                if (_checkPreviousCheckBox.Checked)
                {
                    _checkPreviousTextBox.Text = _dataAccess.ReadString("ProcessInVariable", string.Empty);
                }                
                _resultExitCodeTextBox.Text = _dataAccess.ReadString("ExitCode", string.Empty);
                _resultSaveStdoutToTextBox.Text = _dataAccess.ReadString("StdOutVar", string.Empty);
                _checkResultFromStdoutCheckBox.Checked = _dataAccess.ReadBool("CheckStdOut", false);
                // The comparison mode and expected text are only stored while stdout checking is
                // on, so they are only read then.
                if (_checkResultFromStdoutCheckBox.Checked)
                {
                    _resultContainModeCheckBox.Checked = _dataAccess.ReadBool("CheckModeContains", false);
                    _resultConformsTextBox.Text = _dataAccess.ReadString("StdOut", string.Empty);
                }
            }
            // Enabled states depend on each other through `Enabled && Checked`. `UpdateOnlyStart`
            // therefore runs first, since it changes the `Enabled` state that the other two read.
            UpdateOnlyStart();
            UpdateCheckPrevious();
            UpdateCheckResult();

            //When there isn't even one configuration item, it seems the item has just been added.
            //Therefore the configuration is saved. 
            //This causes that MessageService doesn't shows that the action is not configured every time the test case is open.
            //It will only shows up if the terminate handler is raised.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }

            // show validation messages on startup
            string dummy1;
            Control dummy2;
            // The outputs are discarded. Only the error icons set by `Validate` matter here.
            Validate(out dummy1, out dummy2);
        }

        /// <inheritdoc/>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Saving first makes validation see the values now shown in the controls rather than
            // the last stored ones.
            Save();
            // Returns false only when some message named one of the keys that `Validate` maps to a
            // control. Other messages leave the result true.
            return Validate(out stMessage, out failedControl);
        }

        /// <inheritdoc/>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is supported for any GUID, which matches
            // `ExecuteStandardCommand` always throwing.
            return false;
        }

        /// <inheritdoc/>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
        #endregion

        #region handler

        void _cmdOnlyStartCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateOnlyStart();
        }

        void _checkPreviousCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCheckPrevious();
        }


        void _checkResultFromStdoutCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCheckResult();
        }

        void _resultContainModeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateContainMode();
        }
        #endregion

        #region update UI
        /// <summary>
        /// Toggles between only-start mode and normal mode. Only-start enables the process-out
        /// variable and disables check-previous, exit code, stdout variable and stdout checking.
        /// Normal mode reverses this.
        /// </summary>
        void UpdateOnlyStart()
        {
            _cmdSaveProcessLabel.Enabled = _cmdOnlyStartCheckBox.Checked;
            _cmdSaveProcessTextBox.Enabled = _cmdOnlyStartCheckBox.Checked;

            var enableOutputGroup = !_cmdOnlyStartCheckBox.Checked;
            _checkPreviousCheckBox.Enabled = enableOutputGroup;
            // The same text box is stored as "WaitForExit" in both modes, but only its label and
            // info texts change meaning.
            if (enableOutputGroup)
            {
                _resultWaitForExitLabel.Text = Strings.Label_WaitForExitMs;
                _resultWaitForExitInfoLabel.Text = Strings.Label_WaitForExitMs_Info;
            }
            else
            {
                _resultWaitForExitLabel.Text = Strings.Label_DelayMs;
                _resultWaitForExitInfoLabel.Text = Strings.Label_DelayMs_Info;
            }

            _resultExitCodeLabel.Enabled = enableOutputGroup;
            _resultExitCodeTextBox.Enabled = enableOutputGroup;
            _resultExitCodeInfoLabel.Enabled = enableOutputGroup;

            _resultSaveStdoutToLabel.Enabled = enableOutputGroup;
            _resultSaveStdoutToTextBox.Enabled = enableOutputGroup;
            _resultSaveStdoutToInfoLabel.Enabled = enableOutputGroup;

            _checkResultFromStdoutCheckBox.Enabled = enableOutputGroup;

            // Both methods read the `Enabled` state just set on their check boxes, so they must
            // run after the assignments above.
            UpdateCheckPrevious();
            UpdateCheckResult();
        }

        void UpdateCheckPrevious()
        {
            // A checked box counts only while enabled. With only-start on, check-previous stays
            // checked but has no effect. When it is active, disabling the whole command group box
            // also disables the only-start check box inside it, so only-start cannot be switched
            // on until check-previous is cleared.
            var checkPrevious = _checkPreviousCheckBox.Enabled && _checkPreviousCheckBox.Checked;
            _checkPreviousTextBox.Enabled = checkPrevious;
            _commandGroupBox.Enabled = !checkPrevious;
        }

        void UpdateCheckResult()
        {
            // Same `Enabled && Checked` rule. Stdout checking is disabled in only-start mode,
            // which also disables the comparison controls here.
            var enableComparison = _checkResultFromStdoutCheckBox.Enabled && _checkResultFromStdoutCheckBox.Checked;
            _resultContainModeCheckBox.Enabled = enableComparison;
            _resultConformsLabel.Enabled = enableComparison;
            _resultConformsTextBox.Enabled = enableComparison;

            // The label text is refreshed even when the comparison controls are disabled, so it
            // already matches the mode when they are enabled again.
            UpdateContainMode();
        }

        void UpdateContainMode()
        {
            // Only the label changes here. The mode itself is stored by `Save` as
            // "CheckModeContains".
            if (_resultContainModeCheckBox.Checked)
            {
                _resultConformsLabel.Text = Strings.Label_ResultContains;
            }
            else
            {
                _resultConformsLabel.Text = Strings.Label_ResultConforms;
            }
        }
        #endregion

        #region save/load
        /// <summary>
        /// A null or empty value removes the key instead of storing an empty string. For example,
        /// an empty arguments box leaves no "Arguments" entry, and `Reload` then shows an empty
        /// string again.
        /// </summary>
        void UpdateOptionalStringParameter(string stParam, String stValue)
        {
            if (!string.IsNullOrEmpty(stValue))
            {
                _dataAccess.UpdateString(stParam, stValue);
            }
            else
            {
                _dataAccess.Remove(stParam);
            }
        }


        /// <inheritdoc/>
        public void Save()
        {
            // Command fields are written when check-previous is off or when only-start is on.
            // Only-start wins because its branch below removes "CheckPrevious". "Command" is
            // written even when empty, while the other two keys are optional.
            if (!_checkPreviousCheckBox.Checked || _cmdOnlyStartCheckBox.Checked)
            {
                _dataAccess.UpdateString("Command", _cmdExecutableTextBox.Text);
                UpdateOptionalStringParameter("Arguments", _cmdArgumentsTextBox.Text);
                UpdateOptionalStringParameter("WorkingDirectory", _cmdWorkDirTextBox.Text);
            }
            else
            {
                // With check-previous active, the command comes from the process-in variable, so
                // stale command keys are dropped.
                _dataAccess.Remove("Command");
                _dataAccess.Remove("Arguments");
                _dataAccess.Remove("WorkingDirectory");
            }

            // Written in every mode, and "WaitForExit" follows in both branches.
            _dataAccess.UpdateBool("IgnoreExitTimeout", _cmdOnlyStartCheckBox.Checked);
            UpdateOptionalStringParameter("WaitForExit", _resultWaitForExitTextBox.Text);

            // Only-start mode removes every result and check-previous key, so `Reload` never finds
            // a leftover value from the other mode.
            if (_cmdOnlyStartCheckBox.Checked)
            {
                UpdateOptionalStringParameter("ProcessOutVariable", _cmdSaveProcessTextBox.Text);

                _dataAccess.Remove("CheckPrevious");
                _dataAccess.Remove("ProcessInVariable");
                _dataAccess.Remove("ExitCode");
                _dataAccess.Remove("StdOutVar");
                _dataAccess.Remove("CheckStdOut");
                _dataAccess.Remove("CheckModeContains");
                _dataAccess.Remove("StdOut");
            }
            else
            {
                _dataAccess.Remove("ProcessOutVariable");

                _dataAccess.UpdateBool("CheckPrevious", _checkPreviousCheckBox.Checked);
                if (_checkPreviousCheckBox.Checked)
                {
                    // Stored even when empty, unlike the optional parameters, so a blank variable
                    // name stays in the configuration.
                    _dataAccess.UpdateString("ProcessInVariable", _checkPreviousTextBox.Text);
                }
                else
                {
                    _dataAccess.Remove("ProcessInVariable");
                }

                UpdateOptionalStringParameter("ExitCode", _resultExitCodeTextBox.Text);
                UpdateOptionalStringParameter("StdOutVar", _resultSaveStdoutToTextBox.Text);

                _dataAccess.UpdateBool("CheckStdOut", _checkResultFromStdoutCheckBox.Checked);
                // "CheckModeContains" and "StdOut" exist only together with "CheckStdOut" set to
                // true. "StdOut" may be an empty string.
                if (_checkResultFromStdoutCheckBox.Checked)
                {
                    _dataAccess.UpdateBool("CheckModeContains", _resultContainModeCheckBox.Checked);
                    _dataAccess.UpdateString("StdOut", _resultConformsTextBox.Text);
                }
                else
                {
                    _dataAccess.Remove("CheckModeContains");
                    _dataAccess.Remove("StdOut");
                }
            }
        }

        /// <inheritdoc/>
        public bool CanSave => true;
        #endregion

        #region Validation
        /// <summary>
        /// Returns true when no configuration message maps to a control. `stMessage` and
        /// `failedControl` take the first mapped message in the order the messages come, not the
        /// order of the form.
        /// </summary>
        bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // All icons are cleared first, so errors fixed since the last pass disappear. Every
            // control that can receive an error below is in this list.
            _errorProvider.SetError(_cmdExecutableTextBox, "");
            _errorProvider.SetError(_cmdArgumentsTextBox, "");
            _errorProvider.SetError(_cmdWorkDirTextBox, "");
            _errorProvider.SetError(_cmdOnlyStartCheckBox, "");
            _errorProvider.SetError(_cmdSaveProcessTextBox, "");
            _errorProvider.SetError(_checkPreviousCheckBox, "");
            _errorProvider.SetError(_checkPreviousTextBox, "");
            _errorProvider.SetError(_resultWaitForExitTextBox, "");
            _errorProvider.SetError(_resultExitCodeTextBox, "");
            _errorProvider.SetError(_resultSaveStdoutToTextBox, "");
            _errorProvider.SetError(_checkResultFromStdoutCheckBox, "");
            _errorProvider.SetError(_resultContainModeCheckBox, "");
            _errorProvider.SetError(_resultConformsTextBox, "");

            ICollection<IMessage> messages;
            // An action that validates itself supplies its own messages. Otherwise `TestRunner`
            // validates its configuration.
            IValidateableObject validable = _action as IValidateableObject;
            if (validable != null)
            {
                validable.Validate();
                messages = validable.ValidationMessages;
            }
            else
            {
                messages = TestRunner.Instance.ValidateConfiguration(_action);
            }
            if (messages != null && messages.Count > 0)
            {
                foreach (var message in messages)
                {
                    IConfigurationMessage configMessage =
                        message as IConfigurationMessage;
                    // Messages that are not configuration messages, or whose name matches no case
                    // below, set no icon and do not make the result false.
                    if (configMessage != null)
                    {
                        switch (configMessage.Name)
                        {
                            case "Command":
                                // Only the first mapped message fills the out values, but every
                                // message still sets its icon. For example, messages for
                                // "Arguments" then "Command" report the arguments box and mark
                                // both boxes. A second message for the same control replaces the
                                // icon text.
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _cmdExecutableTextBox;
                                }
                                _errorProvider.SetError(_cmdExecutableTextBox, configMessage.Text);
                                break;

                            case "Arguments":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _cmdArgumentsTextBox;
                                }
                                _errorProvider.SetError(_cmdArgumentsTextBox, configMessage.Text);
                                break;

                            case "WorkingDirectory":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _cmdWorkDirTextBox;
                                }
                                _errorProvider.SetError(_cmdWorkDirTextBox, configMessage.Text);
                                break;

                            case "IgnoreExitTimeout":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _cmdOnlyStartCheckBox;
                                }
                                _errorProvider.SetError(_cmdOnlyStartCheckBox, configMessage.Text);
                                break;

                            case "WaitForExit":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _resultWaitForExitTextBox;
                                }
                                _errorProvider.SetError(_resultWaitForExitTextBox, configMessage.Text);
                                break;

                            case "ProcessOutVariable":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _cmdSaveProcessTextBox;
                                }
                                _errorProvider.SetError(_cmdSaveProcessTextBox, configMessage.Text);
                                break;

                            case "CheckPrevious":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _checkPreviousCheckBox;
                                }
                                _errorProvider.SetError(_checkPreviousCheckBox, configMessage.Text);
                                break;

                            case "ProcessInVariable":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _checkPreviousTextBox;
                                }
                                _errorProvider.SetError(_checkPreviousTextBox, configMessage.Text);
                                break;

                            case "ExitCode":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _resultExitCodeTextBox;
                                }
                                _errorProvider.SetError(_resultExitCodeTextBox, configMessage.Text);
                                break;

                            case "StdOutVar":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _resultSaveStdoutToTextBox;
                                }
                                _errorProvider.SetError(_resultSaveStdoutToTextBox, configMessage.Text);
                                break;

                            case "CheckStdOut":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _checkResultFromStdoutCheckBox;
                                }
                                _errorProvider.SetError(_checkResultFromStdoutCheckBox, configMessage.Text);
                                break;

                            case "CheckModeContains":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _resultContainModeCheckBox;
                                }
                                _errorProvider.SetError(_resultContainModeCheckBox, configMessage.Text);
                                break;

                            case "StdOut":
                                if (failedControl == null)
                                {
                                    stMessage = configMessage.Text;
                                    failedControl = _resultConformsTextBox;
                                }
                                _errorProvider.SetError(_resultConformsTextBox, configMessage.Text);
                                break;
                        }
                    }
                }
            }
            return failedControl == null;
        }

        /// <summary>
        /// Runs on every input's `Validating` event. It never sets `e.Cancel`, so focus always
        /// moves on. Its effect is to store the edit and refresh the error icons.
        /// </summary>
        void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string msg;
            Control wnd;
            SaveAndValidate(out msg, out wnd);
        }
        #endregion
    }
}
