/*
 * Lets a user configure a test action that adds device version information: this control binds a
 * device path, regular expression, recursion depth and other-versions flag to an
 * AddDeviceVersionInformationModel. Reload fills the model from a data wrapper built for the
 * action and attaches it to the binding source, and SaveAndValidate writes it back through a new
 * wrapper for the same action.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    public partial class AddDeviceVersionInformationPage : UserControl, ITestCaseConfiguratorPage
    {
        #region Private Fields

        private ITestAction _action;
        /// <summary>
        /// One model instance serves the page's whole lifetime, and each Reload loads into it again
        /// instead of replacing it.
        /// </summary>
        private AddDeviceVersionInformationModel _model = new AddDeviceVersionInformationModel();

        #endregion

        #region Construction and Disposal

        public AddDeviceVersionInformationPage()
        {
            InitializeComponent();
        }

        public AddDeviceVersionInformationPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #endregion

        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get { return Strings.ADD_DEVICE_VERSION_PAGE_NAME; }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            ((ISupportInitialize)this._addDeviceVersionInformationModelBindingSource).BeginInit();
            _model.Load(TestReportHelper.CreateDataWrapper(_action), null);
			// Replaces the design-time model type set in InitializeComponent with the loaded
			// instance, so the bound controls show its values.
			_addDeviceVersionInformationModelBindingSource.DataSource = _model;
            ((ISupportInitialize)this._addDeviceVersionInformationModelBindingSource).EndInit();
        }

        /// <summary>
        /// Always saves and returns true with an empty message and no failed control.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
        {
            _model.Save(TestReportHelper.CreateDataWrapper(_action));
            stMessage = "";
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        #endregion


        #region GUI

        void _currentSelectedDeviceButton_Click(object sender, EventArgs e)
        {
            string path = Common.GetCurrentDevicePath();
            _model.Path = path;
        }

        #endregion

    }
}
