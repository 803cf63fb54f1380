/*
 * Edits the directory transfer settings of one test action: device name, host and target
 * directories, an optional file path regex, recursion and overwrite. The controls are filled and
 * read by hand rather than through data binding. Reload copies a freshly loaded
 * TransferDirectoryModel into the controls. SaveAndValidate builds a new model from the controls
 * and saves it back, and turns any exception into a validation message.
 */
using System;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    public partial class DirectoryTransferConfigPage : UserControl, ITestCaseConfiguratorPage
    {
        private ITestAction _testAction;

        /// <summary>
        /// Chains with a null action, so the page can be created without one.
        /// </summary>
        public DirectoryTransferConfigPage()
            : this(null)
        {
        }


        public DirectoryTransferConfigPage(ITestAction testAction) : base()
        {
            InitializeComponent();

            _testAction = testAction;
        }

        public string PageName
        {
            get { return "Directory transfer"; }
        }

        public Control Control
        {
            get { return this; }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            //empty
        }

        /// <summary>
        /// Builds a new wrapper around the action on each access, so Reload and SaveAndValidate
        /// each work on their own instance.
        /// </summary>
        private TestCaseData TestCaseData
        {
            get { return new TestCaseData(_testAction); }
        }

        public void Reload()
        {
            TransferDirectoryModel state = new TransferDirectoryModel();
            state.Load(TestCaseData);

            _tbDeviceName.Text = state.DeviceName;
            _tbDirectoryOnTarget.Text = state.DirectoryNameOnTarget;
            _tbDirectoryOnHost.Text = state.DirectoryNameOnHost;
            _cbRegex.Checked = state.FilePathsMustMatchRegex;
            _tbRegex.Text = state.FilePathRegexPattern;
            _cbRecursive.Checked = state.Recursive;
            _cbOverwrite.Checked = state.OverwriteExisting;
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = string.Empty;
            failedControl = null;

            TransferDirectoryModel state = new TransferDirectoryModel();

            try
            {
                state.DeviceName = _tbDeviceName.Text;

                state.DirectoryNameOnTarget = _tbDirectoryOnTarget.Text;
                state.DirectoryNameOnHost = _tbDirectoryOnHost.Text;
                state.FilePathsMustMatchRegex = _cbRegex.Checked;
                // The pattern text is stored whatever the state of the regex checkbox.
                state.FilePathRegexPattern = _tbRegex.Text;
                state.Recursive = _cbRecursive.Checked;
                state.OverwriteExisting = _cbOverwrite.Checked;

                // If any setter above throws, Save is never reached and the action keeps its
                // previous values.
                state.Save(TestCaseData);
                return true;
            }
            catch (Exception ex)
            {
                // The whole page is reported as the failed control, since the field that failed is
                // not tracked.
                stMessage = ex.Message;
                failedControl = this;
                return false;
            }
        }
    }
}
