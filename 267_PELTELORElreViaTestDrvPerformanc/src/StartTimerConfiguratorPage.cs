/*
 * Edits the timer name of a test action in one text box. Reload shows the stored name, or an empty
 * string when none is set, and SaveAndValidate writes the name back only when it is non-empty.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestDrvPerformance;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    public partial class StartTimerConfiguratorPage : UserControl, ITestCaseConfiguratorPage
    {

        #region Declarations

        /// <summary>
        /// The action whose settings the page reads and writes; it stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private ITestAction _action;

        #endregion

        #region Constructors

        public StartTimerConfiguratorPage()
        {
            this.InitializeComponent();
        }

        public StartTimerConfiguratorPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #endregion

        #region ITestCaseConfiguratorPage Member

        public string PageName
        {
            get { return Resources.StartTimer; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            _textBox.Text = Common.GetOptionalString(_action, Common.CFG_TIMERNAME, String.Empty);
        }

        /// <summary>
        /// An empty name returns false with the message and the text box to focus, and nothing is
        /// written; otherwise the name is stored and both outputs are null.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            if (String.IsNullOrEmpty(_textBox.Text))
            {
                stMessage = Resources.TimerNameRequired;
                failedControl = _textBox;
                return false;
            }
            Common.SetValue(_action, Common.CFG_TIMERNAME, _textBox.Text);
            stMessage = null;
            failedControl = null;
            return true;
        }

        /// <summary>
        /// No standard command is supported, so ExecuteStandardCommand has nothing to do.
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
