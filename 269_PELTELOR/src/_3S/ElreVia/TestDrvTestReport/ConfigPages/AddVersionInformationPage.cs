/*
 * Lets a user configure a test action that records a component name and version, bound through a
 * binding source to an AddVersionInformationModel. Reload loads the model from a data wrapper for
 * the action and binds it, and SaveAndValidate saves it through a new wrapper for the same action.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    public partial class AddVersionInformationPage : UserControl, ITestCaseConfiguratorPage
    {
        private ITestAction _action;
        /// <summary>
        /// Created once with the page and reused by every Reload and SaveAndValidate call.
        /// </summary>
        AddVersionInformationModel _model = new AddVersionInformationModel();
        
        public AddVersionInformationPage()
        {
            InitializeComponent();
        }

        public AddVersionInformationPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get { return Strings.ADD_VERSION_PAGE_NAME; }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            ((ISupportInitialize)this.addVersionInformationModelBindingSource).BeginInit();
            _model.Load(TestReportHelper.CreateDataWrapper(_action), null);
            // Replaces the design-time model type set in InitializeComponent, so the name and
            // version boxes show the loaded values.
            addVersionInformationModelBindingSource.DataSource = _model;
            ((ISupportInitialize)this.addVersionInformationModelBindingSource).EndInit();
        }

        public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
        {
            _model.Save(TestReportHelper.CreateDataWrapper(_action));
            stMessage = "";
            failedControl = null;
            // Nothing is validated here, so the page always reports success.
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
    }
}
