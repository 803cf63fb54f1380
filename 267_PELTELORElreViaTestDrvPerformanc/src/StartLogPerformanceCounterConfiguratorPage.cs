using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    #region class StartLogPerformanceCounterConfiguratorPage
    /// <summary>  
    /// Description of StartLogPerformanceCounterConfiguratorPage.  
    /// </summary>  
    public partial class StartLogPerformanceCounterConfiguratorPage : UserControl, ITestCaseConfiguratorPage
    {
        #region members

        /// <summary>
        /// The action this page reads in Reload and writes in SaveAndValidate; it stays null when
        /// the parameterless constructor is used.
        /// </summary>
        private ITestAction _action; //test action to display/configure
        
        #endregion

        #region constructors
        public StartLogPerformanceCounterConfiguratorPage()
        {
            InitializeComponent();
        }
        public StartLogPerformanceCounterConfiguratorPage(ITestAction action)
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
                return Resources.StartLogPerformanceCounter;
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
            string logFile = Common.GetOptionalString(_action, Common.CFG_LOGFILE, string.Empty);
            string logInterval = Common.GetOptionalString(_action, Common.CFG_LOGINTERVAL, string.Empty);

            // This page has no check boxes: interval and log file are always shown, and both are
            // required on save.
            _performanceCounterSelectionControl.SetSelection(category, name);
            _logFileTextBox.Text = logFile;
            _intervalTextBox.Text = logInterval;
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
            // Checks run in the order counter, interval, log file; the first failure returns its
            // message and control, and nothing is stored.
            if (!_performanceCounterSelectionControl.GetSelection(out category, out name))
            {
                stMessage = Resources.PerformanceCounterRequired;
                failedControl = _performanceCounterSelectionControl;
                return false;
            }
            // Text containing a placeholder is accepted unparsed. Otherwise a non-negative int is
            // required: "0" and "500" pass, while "", "-1" and "1.5" fail.
            if (!Common.ContainsPlaceholder(_intervalTextBox.Text))
            {
                int value;
                if (!int.TryParse(_intervalTextBox.Text, out value) || value < 0)
                {
                    stMessage = Resources.LogIntervalRequired;
                    failedControl = _intervalTextBox;
                    return false;
                }
            }
            // Only emptiness is checked, so a whitespace-only path passes.
            if (String.IsNullOrEmpty(_logFileTextBox.Text))
            {
                stMessage = Resources.LogFileRequired;
                failedControl = _logFileTextBox;
                return false;
            }

            // Reached only after every check passed, so a rejected page leaves the action
            // unchanged.
            Common.SetValue(_action, Common.CFG_CATEGORY, category);
            Common.SetValue(_action, Common.CFG_COUNTER, name);
            // Stored as the typed text, not the parsed number, so a placeholder is kept as
            // entered.
            Common.SetValue(_action, Common.CFG_LOGINTERVAL, _intervalTextBox.Text);
            Common.SetValue(_action, Common.CFG_LOGFILE, _logFileTextBox.Text);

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
