/*
 * A WinForms page that edits the configuration of an ITestAction for running an external process:
 * the executable, arguments, working directory, wait or delay time, expected exit code, stdout
 * check, and variables that store or read a process. The constructor makes sure every
 * configuration key exists. Reload copies the stored strings into the controls, and
 * SaveAndValidate writes them back after checking the two numeric fields. Checkboxes are stored as
 * "1" or "0". The CheckedChanged handlers enable and disable dependent controls, and ValidateForm
 * shows error-provider hints. Reload and SaveAndValidate index Configuration by the keys the
 * constructor adds, so they need the constructor that takes an action.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public partial class ExecuteExternalCommand : UserControl, ITestCaseConfiguratorPage
    {
        // action you are working with
        private readonly ITestAction _action;

        /// <summary>
        /// EMPTY Default constructor, do not use or activate!
        /// </summary>
        public ExecuteExternalCommand()
        {
            // Builds all child controls. The other constructor chains here so the controls exist
            // before the action is attached; on this path _action stays null.
            InitializeComponent();
        }

        /// <summary>
        /// Preferred constructor
        /// </summary>
        /// <param name="action"></param>
        public ExecuteExternalCommand(ITestAction action)
            : this()
        {
            // Every read and write on this page goes through this action's Configuration
            // collection.
            _action = action;

            // Each key that is missing is added, so that indexing by name later always finds an
            // entry. Keys that already exist keep their saved values, so reopening a configured
            // action does not reset it.
            if (!action.Configuration.Contains("Command"))
            {
                action.Configuration.Add("Command");
            }
            if (!action.Configuration.Contains("Arguments"))
            {
                action.Configuration.Add("Arguments");
            }
            if (!action.Configuration.Contains("WorkingDirectory"))
            {
                action.Configuration.Add("WorkingDirectory");
            }
            if (!action.Configuration.Contains("WaitForExit"))
            {
                action.Configuration.Add("WaitForExit");
                // WaitForExit is the only key given a value, 5000 ms, and only when the key is
                // newly added.
                _action.Configuration["WaitForExit"].Value = "5000";
            }
            if (!action.Configuration.Contains("ExitCode"))
            {
                action.Configuration.Add("ExitCode");
            }
            if (!action.Configuration.Contains("StdOut"))
            {
                action.Configuration.Add("StdOut");
            }
            if (!action.Configuration.Contains("StdOutVar"))
            {
                action.Configuration.Add("StdOutVar");
            }
            if (!action.Configuration.Contains("CheckStdOut"))
            {
                action.Configuration.Add("CheckStdOut");
            }
            if (!action.Configuration.Contains("CheckModeContains"))
            {
                action.Configuration.Add("CheckModeContains");
            }
            if (!action.Configuration.Contains("IgnoreExitTimeout"))
            {
                action.Configuration.Add("IgnoreExitTimeout");
            }
            if (!action.Configuration.Contains("ProcessOutVariable"))
            {
                action.Configuration.Add("ProcessOutVariable");
            }
            if (!action.Configuration.Contains("CheckPrevious"))
            {
                action.Configuration.Add("CheckPrevious");
            }
            if (!action.Configuration.Contains("ProcessInVariable"))
            {
                action.Configuration.Add("ProcessInVariable");
            }
        }

        #region Implementation of ITestCaseConfiguratorPage

        /// <summary>
        /// The name of the page, which will be shown as tab header
        /// </summary>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// The Windows Form Control of the page
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// load data and refresh display
        /// </summary>
        public void Reload()
        {
            // text fields
            ITestActionConfigurationEntry entry = _action.Configuration["Command"];
            // Assigning Text can raise _tbCommand_TextChanged, which runs ValidateForm, so error
            // hints follow the loaded command.
            _tbCommand.Text = entry.Value;

            entry = _action.Configuration["Arguments"];
            _tbArguments.Text = entry.Value;

            entry = _action.Configuration["WorkingDirectory"];
            _tbWorkingDirectory.Text = entry.Value;

            entry = _action.Configuration["WaitForExit"];
            _tbWaitForExit.Text = entry.Value;

            entry = _action.Configuration["IgnoreExitTimeout"];
            // Only the exact string "1" counts as checked; an empty value, "0" or anything else
            // leaves the box unchecked. This flag is read before the exit code and stdout fields
            // because their Enabled state is derived from it.
            _cbIgnoreExitTimeout.Checked = "1".Equals(entry.Value);

            entry = _action.Configuration["ExitCode"];
            _tbExitCode.Text = entry.Value;
            // In only-start mode there is no exit to check, so the exit code field is disabled.
            _tbExitCode.Enabled = !_cbIgnoreExitTimeout.Checked;

            entry = _action.Configuration["StdOutVar"];
            _tbStdOutVariable.Text = entry.Value;

            entry = _action.Configuration["StdOut"];
            _tbStdOut.Text = entry.Value;
            _tbStdOut.Enabled = !_cbIgnoreExitTimeout.Checked;

            entry = _action.Configuration["CheckStdOut"];
            _cbStdOut.Checked = "1".Equals(entry.Value);
            _cbStdOut.Enabled = !_cbIgnoreExitTimeout.Checked;

            entry = _action.Configuration["CheckModeContains"];
            _cbContains.Checked = "1".Equals(entry.Value);
            _cbContains.Enabled = !_cbIgnoreExitTimeout.Checked;

            entry = _action.Configuration["CheckPrevious"];
            // A change here can raise _cbCheckPrevious_CheckedChanged, which disables the command
            // group and calls ValidateForm.
            _cbCheckPrevious.Checked = "1".Equals(entry.Value);

            entry = _action.Configuration["ProcessInVariable"];
            _tbProcessInVariable.Text = entry.Value;

            entry = _action.Configuration["ProcessOutVariable"];
            _tbProcessOutVariable.Text = entry.Value;

            // This keeps the label in step with the contains mode, the same way
            // _cbContains_CheckedChanged does.
            if (_cbContains.Checked)
            {
                _lblStdOut.Text = "Result contains";
            }
            else
            {
                _lblStdOut.Text = "Result conforms";
            }

            // The final Enabled state for the stdout controls is computed after all checkboxes are
            // loaded. It overrides whatever earlier lines and any fired handlers set. For example,
            // CheckStdOut "1" with IgnoreExitTimeout "0" enables them, while IgnoreExitTimeout "1"
            // disables them whatever CheckStdOut holds.
            bool bDefaultMode = _cbStdOut.Checked && !_cbIgnoreExitTimeout.Checked;
            _tbStdOut.Enabled = bDefaultMode;
            _lblStdOut.Enabled = bDefaultMode;
            _cbContains.Enabled = bDefaultMode;

            // In only-start mode the same stored WaitForExit value is shown as a delay rather than
            // an exit timeout.
            if (_cbIgnoreExitTimeout.Checked)
            {
                _lblWaitForExit.Text = @"Delay [ms]";
                _lblExplanationExitWaitTime.Text = @"(leave in blank and there is no additional delay)";
            }
            else
            {
                _lblWaitForExit.Text = @"Wait for exit [ms]";
                _lblExplanationExitWaitTime.Text = @"(leave in blank and the caller waits indefinitely)";
            }
        }

        /// <summary>
        /// Save the data
        /// </summary>
        /// <param name="stMessage">Message why failes</param>
        /// <param name="failedControl">which textfield failes</param>
        /// <returns>if data are saved sucessfully</returns>
        // ReSharper disable once RedundantAssignment
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Each block below runs only while failedControl is null, so the first failing field
            // stops all later writes. Fields before it are already stored. For example, if
            // WaitForExit is "abc", then Command, Arguments, WorkingDirectory and the invalid
            // "abc" itself are written, and ExitCode onward keep their old values.
            stMessage = "";
            failedControl = null;

            ITestActionConfigurationEntry entry = null;
            if (failedControl == null)
            {
                entry = _action.Configuration["Command"];
                // Command, arguments and working directory are trimmed. The variable names and the
                // stdout text further down are stored as typed.
                entry.Value = _tbCommand.Text.Trim();
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["Arguments"];
                entry.Value = _tbArguments.Text.Trim();
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["WorkingDirectory"];
                entry.Value = _tbWorkingDirectory.Text.Trim();
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["WaitForExit"];
                entry.Value = _tbWaitForExit.Text.Trim();

                // An empty value skips the check. Parsing as ulong rejects inputs such as "-1" or
                // "12.5", which set the message and mark this text box. The parsed number is
                // discarded; the configuration keeps the trimmed text.
                if (!string.IsNullOrEmpty(entry.Value))
                {
                    try
                    {
// ReSharper disable once UnusedVariable
                        ulong val = ulong.Parse(entry.Value);
                    }
                    catch (Exception e) when (e is FormatException || e is OverflowException)
                    {
                        stMessage = "'Wait for exit' must be either empty or a positive integer value";
                        failedControl = _tbWaitForExit;
                    }
                }
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["ExitCode"];
                entry.Value = _tbExitCode.Text.Trim();

                // Parsing as int accepts negative exit codes such as "-1". It rejects non-numbers
                // and values outside the Int32 range.
                if (!string.IsNullOrEmpty(entry.Value))
                {
                    try
                    {
// ReSharper disable once UnusedVariable
                        int val = int.Parse(entry.Value);
                    }
                    catch (Exception e) when (e is FormatException || e is OverflowException)
                    {
                        stMessage = "'Exit code' must be either empty or an integer value";
                        failedControl = _tbExitCode;
                    }
                }
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["StdOutVar"];
                entry.Value = _tbStdOutVariable.Text;
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["StdOut"];
                entry.Value = _tbStdOut.Text;
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["CheckStdOut"];
                // Checkbox states are stored as "1" or "0", which is what Reload compares against.
                entry.Value = _cbStdOut.Checked ? "1" : "0";
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["CheckModeContains"];

                entry.Value = _cbContains.Checked ? "1" : "0";
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["IgnoreExitTimeout"];
                entry.Value = _cbIgnoreExitTimeout.Checked ? "1" : "0";
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["ProcessOutVariable"];
                entry.Value = _tbProcessOutVariable.Text;
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["CheckPrevious"];
                entry.Value = _cbCheckPrevious.Checked ? "1" : "0";
            }

            if (failedControl == null)
            {
                entry = _action.Configuration["ProcessInVariable"];
                entry.Value = _tbProcessInVariable.Text;
            }

            // The result is true only when no field failed; stMessage then stays empty.
            // Error-provider hints from ValidateForm do not affect this result.
            return failedControl == null;
        }

        /// <summary>
        /// Does this UserControl supports this command?
        /// </summary>
        /// <param name="commandGuid"></param>
        /// <returns></returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard commands are handled, so ExecuteStandardCommand is left empty.
            return false;
        }

        /// <summary>
        /// Execute a command by this UserControl
        /// </summary>
        /// <param name="commandGuid"></param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// This follows only the stdout checkbox. The only-start state is applied separately by
        /// Reload and by _cbIgnoreExitTimeout_CheckedChanged, which also disables this checkbox in
        /// that mode.
        /// </summary>
        private void _cbStdOut_CheckedChanged(object sender, EventArgs e)
        {
            var check = _cbStdOut.Checked;
            _tbStdOut.Enabled = check;
            _lblStdOut.Enabled = check;
            _cbContains.Enabled = check;
        }

        /// <summary>
        /// The label tells the user whether stdout must contain the text or match it.
        /// </summary>
        private void _cbContains_CheckedChanged(object sender, EventArgs e)
        {
            if (_cbContains.Checked)
            {
                _lblStdOut.Text = "Result contains";
            }
            else
            {
                _lblStdOut.Text = "Result conforms";
            }
        }

        /// <summary>
        /// When checked, the process is only started: the process-out variable is enabled, and the
        /// exit code, stdout check, stdout variable and check-previous controls are disabled.
        /// </summary>
        private void _cbIgnoreExitTimeout_CheckedChanged(object sender, EventArgs e)
        {
            _tbProcessOutVariable.Enabled = _cbIgnoreExitTimeout.Checked;
            bool bIgnoreExitMode = !_cbIgnoreExitTimeout.Checked;
            _cbCheckPrevious.Enabled = bIgnoreExitMode;
            _lblExitCode.Enabled = bIgnoreExitMode;
            _tbExitCode.Enabled = bIgnoreExitMode;
            _lblExplanationExitCode.Enabled = bIgnoreExitMode;
            _cbStdOut.Enabled = bIgnoreExitMode;
            _tbStdOutVariable.Enabled = bIgnoreExitMode;
            _lblSaveToStdOut.Enabled = bIgnoreExitMode;
            _lblExplanationSaveToStdOut.Enabled = bIgnoreExitMode;

            if (bIgnoreExitMode)
            {
                // Leaving only-start mode re-enables the stdout controls only if the stdout check
                // is on, which matches the rule in Reload.
                if (_cbStdOut.Checked)
                {
                    _cbContains.Enabled = true;
                    _lblStdOut.Enabled = true;
                    _tbStdOut.Enabled = true;
                }
                _lblWaitForExit.Text = @"Wait for exit [ms]";
                _lblExplanationExitWaitTime.Text = @"(leave in blank and the caller waits indefinitely)";
            }
            else
            {
                _cbContains.Enabled = false;
                _lblStdOut.Enabled = false;
                _tbStdOut.Enabled = false;
                // The wait field is reused as a delay after starting, so its label and hint change
                // with the mode.
                _lblWaitForExit.Text = @"Delay [ms]";
                _lblExplanationExitWaitTime.Text = @"(leave in blank and there is no additional delay)";
            }
        }

        /// <summary>
        /// Checking a previous process disables every control in the command group, including Only
        /// start and the process-out variable. It enables the input variable field instead, then
        /// refreshes the error hints.
        /// </summary>
        private void _cbCheckPrevious_CheckedChanged(object sender, EventArgs e)
        {
            foreach (Control li in _gbCommand.Controls)
            {
                li.Enabled = !_cbCheckPrevious.Checked;
            }
            _tbProcessInVariable.Enabled = _cbCheckPrevious.Checked;
            ValidateForm();
        }

        /// <summary>
        /// Clears the error hints, re-derives the Enabled state of both variable fields, and flags
        /// exactly one required field depending on the check-previous mode.
        /// </summary>
        private void ValidateForm()
        {
            errorProvider1.Clear();

            _tbProcessInVariable.Enabled = _cbCheckPrevious.Checked;
            _tbProcessOutVariable.Enabled = _cbIgnoreExitTimeout.Checked;

            // The text is trimmed first, so a command of only spaces counts as empty.
            if (!_cbCheckPrevious.Checked && _tbCommand.Text.Trim().Length < 1)
            {
                errorProvider1.SetError(_tbCommand, "Command cannot be empty!");
            }

            if (_cbCheckPrevious.Checked && _tbProcessInVariable.Text.Trim().Length < 1)
            {
                errorProvider1.SetError(_tbProcessInVariable, "Variable cannot be empty!");
            }
        }

        /// <summary>
        /// Runs on every edit, so the hint appears or clears as the user types.
        /// </summary>
        private void _tbCommand_TextChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        /// <summary>
        /// Same as for the command box, but for the variable read when a previous process is
        /// checked.
        /// </summary>
        private void _tbProcessInVariable_TextChanged(object sender, EventArgs e)
        {
            ValidateForm();
        }

        #endregion
    }
}
