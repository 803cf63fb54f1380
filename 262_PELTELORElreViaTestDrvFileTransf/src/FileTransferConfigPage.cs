/*
 * Edits the file transfer settings of a test action: device, file on host, file name on target and
 * maximum transfer time, all held as text in an UpDownloadFileModel. Unlike a plain construction,
 * the constructor that takes the action fills the controls straight away by calling Reload.
 * SaveAndValidate trims each field, sets it on a new model and saves that model to the action. An
 * exception from a setter or from Save becomes the returned message, with this page as the failed
 * control and false as the result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	public partial class FileTransferConfigPage : System.Windows.Forms.UserControl , ITestCaseConfiguratorPage
	{
        /// <summary>
        /// Action read by Reload and written by SaveAndValidate; left null by the parameterless
        /// constructor.
        /// </summary>
        private ITestAction _testAction;

        /// <summary>
        /// Constructor
        /// </summary>
        public FileTransferConfigPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        //---------------------------------
        public FileTransferConfigPage(ITestAction testAction)
            : this()
        {	
            _testAction = testAction;
            // Runs only after the action is stored, since Reload loads from it.
            this.Reload();
        }

        #region ITestCaseConfiguratorPage Members

        //---------------------------------
        public string PageName
        {
            get { return "Config"; }
        }


        //---------------------------------
        public Control Control
        {
            get
            {
                return this; // survey page is a control
            }
        }


        //---------------------------------
        public void Reload()
        {
            UpDownloadFileModel model = new UpDownloadFileModel();
            model.Load(new TestCaseData(_testAction));

            _deviceNameTextBox.Text = model.Device;
            _fileOnHostTextBox.Text = model.FileNameOnHost;
            _fileNameOnTargetTextBox.Text = model.FileNameOnTarget;
            // The maximum time is a string in the model and is shown unchanged.
            _maxTimeTextBox.Text = model.MaxTransferTime;
        }


        //---------------------------------
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;

            // Create new state for validation purposes -
            // state of our control to save can only cover a part of our TestAction 
            UpDownloadFileModel model = new UpDownloadFileModel();

            try
            {
                // Each field is trimmed so surrounding spaces are not saved; for example " 30 " in
                // the time box is stored as "30".
                model.Device = _deviceNameTextBox.Text.Trim();
                model.FileNameOnHost = _fileOnHostTextBox.Text.Trim();
                model.FileNameOnTarget = _fileNameOnTargetTextBox.Text.Trim();
                model.MaxTransferTime = _maxTimeTextBox.Text.Trim();

                model.Save(new TestCaseData(_testAction));

                return true;
            }
            catch (Exception ex)
            {
                stMessage = ex.Message;
                failedControl = this;
                return false;
            }
        }

        //---------------------------------
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // This page offers no standard commands.
            return false;
        }


        //---------------------------------
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Throws for any command it is given.
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
	}
}
