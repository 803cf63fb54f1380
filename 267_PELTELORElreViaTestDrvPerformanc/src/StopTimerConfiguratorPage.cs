/*
 * Configures the stop of a named timer. The timer name is required, and two optional settings, a
 * maximum expected duration and a log file path, are each switched on by a check box with a text
 * box for the value. Reload maps the stored settings onto the check boxes and text boxes.
 * SaveAndValidate checks every field before writing any of them and stores null for an option
 * whose check box is clear. A button opens a save-file dialog to fill in the log path.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestDrvPerformance;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    public partial class StopTimerConfiguratorPage : UserControl, ITestCaseConfiguratorPage
    {

        #region Declarations

        private ITestAction _action;

        #endregion

        #region Constructors

        public StopTimerConfiguratorPage()
        {
            this.InitializeComponent();
        }

        public StopTimerConfiguratorPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #endregion

        #region ITestCaseConfiguratorPage Member

        public string PageName
        {
            get { return Resources.StopTimer; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            _timerNameTextBox.Text = Common.GetOptionalString(_action, Common.CFG_TIMERNAME, String.Empty);

            // An empty or missing duration both leave the check box clear; for example, a stored
            // "500" checks it and shows 500.
            string failureValue = Common.GetOptionalString(_action, Common.CFG_MAXEXPECTEDDURATION, String.Empty);
            if (String.IsNullOrEmpty(failureValue))
            {
                _failCheckBox.Checked = false;
                _failTextBox.Text = String.Empty;
            }
            else
            {
                _failCheckBox.Checked = true;
                _failTextBox.Text = failureValue;
            }

            // Unlike the duration, only a missing (null) log file clears the check box. A stored
            // empty string checks it with an empty path, which SaveAndValidate then rejects until
            // a path is entered.
            string logFileValue = Common.GetOptionalString(_action, Common.CFG_LOGFILE, null);
            if (logFileValue == null)
            {
                _logFileCheckBox.Checked = false;
                _logFileTextBox.Text = String.Empty;
            }
            else
            {
                _logFileCheckBox.Checked = true;
                _logFileTextBox.Text = logFileValue;
            }
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            if (String.IsNullOrEmpty(_timerNameTextBox.Text))
            {
                stMessage = Resources.TimerNameRequired;
                failedControl = _timerNameTextBox;
                return false;
            }
            // Check that the maximum duration is a positive number.
            if (_failCheckBox.Checked)
            {
                // Maximum duration can be parameterised.
                if (! Common.ContainsPlaceholder(_failTextBox.Text))
                {
                    int maxDuration;
                    // Text without a placeholder must parse as an int above zero: "250" passes,
                    // while "0", "-5", "1.5" or a number too large for an int fail.
                    if (!Int32.TryParse(_failTextBox.Text, out maxDuration) || maxDuration <= 0)
                    {
                        stMessage = Resources.MaxDurationRequired;
                        failedControl = _failTextBox;
                        return false;
                    }
                }
            }
            if (_logFileCheckBox.Checked && String.IsNullOrEmpty(_logFileTextBox.Text))
            {
                stMessage = Resources.LogFileRequired;
                failedControl = _logFileTextBox;
                return false;
            }
            // An unchecked option stores null, even when its text box still holds text.
            Common.SetValue(_action, Common.CFG_TIMERNAME, _timerNameTextBox.Text);
            Common.SetValue(_action, Common.CFG_MAXEXPECTEDDURATION,
                _failCheckBox.Checked ? _failTextBox.Text : null);
            Common.SetValue(_action, Common.CFG_LOGFILE,
                _logFileCheckBox.Checked ? _logFileTextBox.Text : null);
            stMessage = null;
            failedControl = null;
            return true;
        }

        /// <summary>
        /// No standard command is handled by this page.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        #region Private

        /// <summary>
        /// Enables each value text box, and the log file browse button, only while the matching
        /// check box is ticked.
        /// </summary>
        private void UpdateControlStates()
        {
            _failTextBox.Enabled = _failCheckBox.Checked;
            _logFileTextBox.Enabled = _logFileCheckBox.Checked;
            _logFileButton.Enabled = _logFileCheckBox.Checked;
        }

        #endregion

        #region Event Handlers

        private void _alwaysSucceedsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _maxDurationRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _doNotLogRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        private void _logToFileRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates();
        }

        /// <summary>
        /// The dialog opens at the current path. The text box changes only when the user confirms
        /// with OK, so cancelling keeps the old path.
        /// </summary>
        private void _logFileButton_Click(object sender, EventArgs e)
        {
            _logFileDialog.FileName = _logFileTextBox.Text;
            if (_logFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _logFileTextBox.Text = _logFileDialog.FileName;
            }
        }

        #endregion

    }

}
