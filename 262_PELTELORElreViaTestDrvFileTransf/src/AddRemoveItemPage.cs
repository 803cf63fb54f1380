/*
 * Provides the editor page for a test action that adds or removes one item on a device. The
 * control values come from an AddRemoveItemModel through WinForms data bindings set up in the
 * designer. Only the constructor that takes the action gives Reload and SaveAndValidate an action
 * to work on. Reload creates and loads the model and hands it to the binding source, and
 * SaveAndValidate writes that same model back to the action.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    //---------------------------------
    public partial class AddRemoveItemPage : System.Windows.Forms.UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Action whose test case data is loaded and saved; null when the parameterless constructor
        /// is used.
        /// </summary>
        private ITestAction _action;
        /// <summary>
        /// Bound model; stays null until Reload runs, and SaveAndValidate skips saving while it is
        /// null.
        /// </summary>
        private AddRemoveItemModel _model;

        //---------------------------------
        public AddRemoveItemPage()
            : base()
        {
            InitializeComponent();
        }


        //---------------------------------
        public AddRemoveItemPage(ITestAction action, string stItemName)
            : this()
        {
            _action = action;
            _groupFileInfo.Text = stItemName;
            // action must be non-null here, because its Command is read; the recursive option is
            // shown only for the "DeleteDirectory" verb.
            _recursiveRemoveCheckBox.Visible = (action.Command.Verb == "DeleteDirectory");
        }


        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get
            {
                return null;
            }
        }


        //---------------------------------
        public Control Control
        {
            get
            {
                return this;
            }
        }


        //---------------------------------
        public void Reload()
        {
            _model = new AddRemoveItemModel();
            _model.Load(new TestCaseData(_action));
            // The combo list is filled before the binding source gets the model, so the bound
            // ExpectedResult value can be matched against the ErrorCheck values of these items
            // when the binding first pushes it.
            _comboExpectErrors.DataSource = _model.ExpectItems;
            _comboExpectErrors.DisplayMember = "Name";
            _comboExpectErrors.ValueMember = "ErrorCheck";

            addRemoveItemModelBindingSource.DataSource = _model;
        }


        //---------------------------------
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Edits already reach the model through the bindings, so saving only needs the model
            // Reload created; nothing is checked and true is returned in both cases.
            if (_model != null)
            {
                _model.Save(new TestCaseData(_action));
            }

            stMessage = null;
            failedControl = null;

            return true;
        }


        //---------------------------------
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }


        //---------------------------------
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
