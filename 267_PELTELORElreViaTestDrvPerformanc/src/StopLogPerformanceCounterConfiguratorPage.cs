/*
 * Lets the user pick a performance counter, by category and counter name, for a test action
 * through a selection control inside a group box. Reload reads both names from the action, each
 * defaulting to an empty string, and hands them to the control. SaveAndValidate asks the control
 * for its current selection and stores both names only if the control reports one.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestDrvPerformance;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    public partial class StopLogPerformanceCounterConfiguratorPage : UserControl, ITestCaseConfiguratorPage
    {

        #region Declarations

        private ITestAction _action;

        #endregion

        #region Constructors

        public StopLogPerformanceCounterConfiguratorPage()
        {
            this.InitializeComponent();
        }

        public StopLogPerformanceCounterConfiguratorPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #endregion

        #region ITestCaseConfiguratorPage Member

        public string PageName
        {
            get { return Resources.StopLogPerformanceCounter; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            string categoryName = Common.GetOptionalString(_action, Common.CFG_CATEGORY, string.Empty);
            string counterName = Common.GetOptionalString(_action, Common.CFG_COUNTER, string.Empty);

            _performanceCounterSelectionControl.SetSelection(categoryName, counterName);
        }

        /// <summary>
        /// The selection control decides validity: when GetSelection returns false, the message and
        /// the control itself are returned and neither setting is changed.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            string categoryName, counterName;

            if (!_performanceCounterSelectionControl.GetSelection(out categoryName, out counterName))
            {
                stMessage = Resources.PerformanceCounterRequired;
                failedControl = _performanceCounterSelectionControl;
                return false;
            }

            // Both names come from the same GetSelection call, so they are stored as one pair.
            Common.SetValue(_action, Common.CFG_CATEGORY, categoryName);
            Common.SetValue(_action, Common.CFG_COUNTER, counterName);

            stMessage = null;
            failedControl = null;
            return true;
        }

        /// <summary>
        /// No standard command applies to this page.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

    }

}
