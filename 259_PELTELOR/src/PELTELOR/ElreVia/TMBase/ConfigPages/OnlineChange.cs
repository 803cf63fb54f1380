/*
 * Shows and edits three online-change query answers of a test action through combo boxes. Reload
 * builds a fresh OnlineChangeModel from the action's data and copies its strings into the boxes;
 * SaveAndValidate writes the box text back and saves.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public partial class OnlineChange : UserControl, ITestCaseConfiguratorPage
    {
        private readonly ITestAction _action;
        /// <summary>
        /// Created only in Reload, so SaveAndValidate relies on Reload having run first.
        /// </summary>
        private OnlineChangeModel _dataModel;

        public OnlineChange()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the action is
        /// stored.
        /// </summary>
        public OnlineChange(ITestAction action) : this()
        {
            _action = action;
        }

        public string PageName { get { return null; } }
        public Control Control { get { return this; } }

        public void Reload()
        {
            _dataModel = new OnlineChangeModel();
            _dataModel.Load(TMBaseHelper.CreateDataWrapper(_action));
            // Sets Text rather than picking an item, so the stored string appears as is.
            _compileErrorsComboBox.Text = _dataModel.QueryCompileErrors;
            _variableLocationChangedComboBox.Text = _dataModel.QueryLocationChanged;
            _notChangedComboBox.Text = _dataModel.QueryNotChanged;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {

        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;
            _dataModel.QueryCompileErrors = _compileErrorsComboBox.Text;
            _dataModel.QueryLocationChanged = _variableLocationChangedComboBox.Text;
            _dataModel.QueryNotChanged = _notChangedComboBox.Text;
            _dataModel.Save(TMBaseHelper.CreateDataWrapper(_action));
            // Always reports success without checking the chosen values.
            return true;
        }
    }
}
