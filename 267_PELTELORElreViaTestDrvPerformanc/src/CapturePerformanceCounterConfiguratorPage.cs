using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;
namespace PELTELOR.ElreVia.TestDrvPerformance
{
    #region class CapturePerformanceCounterConfiguratorPage
    /// <summary>  
    /// Description of CapturePerformanceCounterConfiguratorPage.  
    /// </summary>  
    public partial class CapturePerformanceCounterConfiguratorPage : UserControl, ITestCaseConfiguratorPage
    {
        #region members

        /// <summary>
        /// The action this page reads in Reload and writes in SaveAndValidate; it stays null when
        /// the parameterless constructor is used.
        /// </summary>
        private ITestAction _action; //test action to display/configure

        #endregion

        #region constructors
        public CapturePerformanceCounterConfiguratorPage()
        {
            InitializeComponent();
        }
        public CapturePerformanceCounterConfiguratorPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #endregion

        #region properties [ITestCaseConfiguratorPage]

        /// <summary>  
        /// Page name (depends on localization)  
        /// </summary>  
        public string PageName
        {
            get
            {
                return Resources.CapturePerformanceCounter;
            }
        }

        /// <summary>  
        /// Windows Forms control which is displayed on the page  
        /// </summary>  
        public Control Control
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region methods [ITestCaseConfiguratorPage]

        /// <summary>  
        /// Loads data from test action and displays the data on the control  
        /// </summary>  
        /// <remarks>the method is called after associating the view to the model
        /// and when the TestManager is switched to configuration mode.</remarks>  
        public void Reload()
        {
            string category = Common.GetOptionalString(_action, Common.CFG_CATEGORY, string.Empty);
            string name = Common.GetOptionalString(_action, Common.CFG_COUNTER, string.Empty);
            string maxValue = Common.GetOptionalString(_action, Common.CFG_MAXEXPECTEDVALUE, string.Empty);
            string logFile = Common.GetOptionalString(_action, Common.CFG_LOGFILE, string.Empty);

            _performanceCounterSelectionControl.SetSelection(category, name);
            // An empty stored threshold means no threshold, so the box starts unchecked; the log
            // file below follows the same rule.
            _failCheckBox.Checked = !String.IsNullOrEmpty(maxValue);
            _failTextBox.Text = maxValue;
            _logFileCheckBox.Checked = !String.IsNullOrEmpty(logFile);
            _logFileTextBox.Text = logFile;

            // Needed because assigning Checked its current value raises no CheckedChanged, so the
            // handlers would not refresh the enabled states.
            UpdateControlStates();
        }

        /// <summary>  
        /// Validates and stores data from the control  
        /// </summary>  
        /// <param name="stMessage">error message if invalid data (language dependent)</param>  
        /// <param name="failedControl">control with invalid data (to get input focus)</param>  
        /// <returns>true=success, false=invalid data</returns>  
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            string category, name;
            // Checks run in the order counter, threshold, log file; the first failure returns its
            // message and control, and nothing is stored.
            if (!_performanceCounterSelectionControl.GetSelection(out category, out name))
            {
                stMessage = Resources.PerformanceCounterRequired;
                failedControl = _performanceCounterSelectionControl;
                return false;
            }
            if (_failCheckBox.Checked)
            {
                float value;
                // Accepts either a float parsed with the current culture's decimal separator or
                // any text containing a placeholder; the raw text is stored, not the parsed
                // number.
                if (!float.TryParse(_failTextBox.Text, out value) && !Common.ContainsPlaceholder(_failTextBox.Text))
                {
                    stMessage = Resources.MaxValueRequired;
                    failedControl = _failTextBox;
                    return false;
                }
            }
            // Only emptiness is checked, so a whitespace-only path passes; an unchecked box skips
            // the check entirely.
            if (_logFileCheckBox.Checked && String.IsNullOrEmpty(_logFileTextBox.Text))
            {
                stMessage = Resources.LogFileRequired;
                failedControl = _logFileTextBox;
                return false;
            }

            // Reached only when every check passed, so a rejected page leaves the action
            // unchanged.
            Common.SetValue(_action, Common.CFG_CATEGORY, category);
            Common.SetValue(_action, Common.CFG_COUNTER, name);
            // Unchecked options are saved as null, discarding any text left in the disabled box.
            Common.SetValue(_action, Common.CFG_MAXEXPECTEDVALUE, _failCheckBox.Checked ? _failTextBox.Text : null);
            Common.SetValue(_action, Common.CFG_LOGFILE, _logFileCheckBox.Checked ? _logFileTextBox.Text : null);

            stMessage = null;
            failedControl = null;
            return true;
        }

        /// <summary>  
        /// Gets a value indicating whether the page can execute a standard command.  
        /// </summary>  
        /// <param name="commandGuid">command GUID</param>  
        /// <returns>true=standard command can be executed, false=cannot be executed</returns>  
        /// <remarks>called for enabling/disabling menu or toolbar commands.</remarks>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        /// <summary>  
        /// Executes a standard command.  
        /// </summary>  
        /// <param name="commandGuid">command GUID</param>  
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// Each text box and the browse button are enabled only while their check box is ticked;
        /// their text is kept while disabled.
        /// </summary>
        void UpdateControlStates()
        {
            _failTextBox.Enabled = _failCheckBox.Checked;
            _logFileTextBox.Enabled = _logFileCheckBox.Checked;
            _logFileButton.Enabled = _logFileCheckBox.Checked;
        }

        void _failCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        void _logFileCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        void _logFileButton_Click(object sender, EventArgs e)
        {
            // Presets the dialog with the current path; on cancel the text box keeps its value.
            _logFileDialog.FileName = _logFileTextBox.Text;
            if (_logFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _logFileTextBox.Text = _logFileDialog.FileName;
            }
        }

        #endregion
    }
    #endregion
}
