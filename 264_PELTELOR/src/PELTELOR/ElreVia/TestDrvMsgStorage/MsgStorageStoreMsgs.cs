/*
 * Edits the settings of one "store messages" test action: message filter, message key, severity,
 * categories, store backend and backend options. The action constructor loads a StoreMsgsModel
 * from the action's data wrapper, fills both combo boxes with enum member names, and then calls
 * Reload to copy the model into the controls. SaveAndValidate goes the other way, copying trimmed
 * control text into the model, checking the backend choice and then saving the model back into the
 * action. The category button and the backend combo box handlers only change what the controls
 * show; nothing reaches the model until SaveAndValidate runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using TestManager.Serialization;

using PELTELOR.ElreVia.TestManager.Data;
using PELTELOR.ElreVia.TestManager.Storage.Interface.Data;
using PELTELOR.ElreVia.TestManager.WinEditorExtension;

using PELTELOR.ElreVia.Core.Messages;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TestDrvMsgStorage
{
    public partial class MsgStorageStoreMsgs : UserControl, ITestCaseConfiguratorPage
    {

        // Declaration of Enumerations:
        private enum MsgStorageSeverities
        {
            /// <summary>
            /// The member names, not their values, are what the combo box lists and what the model
            /// stores as Severity text.
            /// </summary>
            All,
            FatalError,
            Error,
            Warning,
            Information,
            Text
        }

		/// <summary>
		/// Description of backend enums.
		/// Strings must be equal to their description due to serialization.
		/// </summary>
		private enum StoreBackends
		{
			/// <summary>
			/// Reload, SaveAndValidate and the selection handler compare these names as strings
			/// with the stored Backend value, so a renamed member no longer matches values saved
			/// earlier.
			/// </summary>
			Clipboard,
			PlainTextFile
		} 
        // Attribute Declaration:    
        private ITestAction _action = null;
        /// <summary>
        /// The one model instance for this page: it is loaded in the action constructor and written
        /// in SaveAndValidate.
        /// </summary>
        private StoreMsgsModel _dataModel = new StoreMsgsModel();
        private String _stName = "MessageStorage - Store messages";
        private Type msgStorageSeverities = typeof(MsgStorageSeverities);
		public Type msgStoreBackends = typeof(StoreBackends);

        /// <summary>
        /// Only builds the controls: the combo boxes get no data source and the model is not loaded
        /// from any action.
        /// </summary>
        public MsgStorageStoreMsgs()
        {
            InitializeComponent();
        }

        public MsgStorageStoreMsgs(ITestAction action)
            : this()
        {
            this._action = action;
            // The model must be loaded before Reload runs, and the data sources must be set first,
            // so that Reload's SelectedItem assignments can find the stored names in the lists.
            this._dataModel.Load(TestrunnerHelper.CreateDataWrapper(_action));
			this._severityComboBox.DataSource = Enum.GetNames(msgStorageSeverities);
			this._backendComboBox.DataSource = Enum.GetNames(msgStoreBackends);
            this.Reload();
        }

        #region ITestCaseConfiguratorPage Member

        public string PageName
        {
            get { return this._stName; }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public void Reload()
        {

            this._messageFilterTextBox.Text = this._dataModel.MessageFilter;
            this._severityComboBox.Text = this._dataModel.Severity;
            this._categoriesTextBox.Text = this._dataModel.Category;
            this._messageKeyTextBox.Text = this._dataModel.MessageKey;
			
			//set previous string value of enumclass 
			if (this._dataModel.Backend.Equals(string.Empty)) {
				this._backendComboBox.SelectedItem = StoreBackends.Clipboard.ToString ();
			} else {
				this._backendComboBox.SelectedItem = this._dataModel.Backend;
			}
			this._backendOptionsTextBox.Text = this._dataModel.BackendOptions;
        }

        /// <summary>
        /// Fields are written into the in-memory model one by one, so a failed check leaves the
        /// earlier fields already updated but not saved. For example, PlainTextFile with a blank
        /// options box returns false and points at that box; nothing reaches the action.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;
            try
            {
                //set string value of enumclass 
                this._dataModel.MessageFilter = this._messageFilterTextBox.Text.Trim();
				this._dataModel.Severity = this._severityComboBox.Text.Trim();

                this._dataModel.Category = this._categoriesTextBox.Text.Trim();
                this._dataModel.MessageKey = this._messageKeyTextBox.Text.Trim();
                
				// Saving backend & options
				if (this._backendComboBox.SelectedItem == null) {
				
					stMessage = "No valid backend selected.";
					failedControl = this._backendComboBox;
					return false;
				}

                this._dataModel.Backend = this._backendComboBox.SelectedItem.ToString();

				// Only PlainTextFile needs options; with Clipboard a blank options box passes.
				if (this._dataModel.Backend == StoreBackends.PlainTextFile.ToString() && string.IsNullOrWhiteSpace(this._backendOptionsTextBox.Text)){
					stMessage = "Backend settings: File name is empty";
					failedControl = this._backendOptionsTextBox;
					return false;
				}

				this._dataModel.BackendOptions = this._backendOptionsTextBox.Text.Trim();

                //write datamodel to action's datawrapper, so that the datamodel is serialized into the action
                _dataModel.Save(TestrunnerHelper.CreateDataWrapper(_action));
                return true;
            }
            catch (Exception e)
            {
                // Any exception, including one from Save, is reported with the page itself as the
                // failed control.
                stMessage = e.Message;
                failedControl = this;
                return false;
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is offered, so ExecuteStandardCommand, which always throws, is
            // not meant to be called.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        private void _selectCatButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog lists "All" first, then each known category's Text in the order
                // GetCategories returns them.
                List<String> allCategories = new List<String>();
                List<IMessageCategory> categories = new List<IMessageCategory>();
                categories.AddRange(MsgStorageHelper.GetCategories());

                TestDrvLogMsgStorage.DialogSelectComponent selectComponentDialog = new TestDrvLogMsgStorage.DialogSelectComponent();

                allCategories.Add("All"); //short for all categories

                foreach (IMessageCategory category in categories)
                {
                    allCategories.Add(category.Text);
                }

                selectComponentDialog.FillList(allCategories);
                if (selectComponentDialog.ShowDialog(TestDrvLogMsgStorage.APEnvironment.FrameForm) == DialogResult.OK)
                {
                    // Replaces the whole text box content with the dialog's selection; Cancel
                    // leaves the text unchanged.
                    this._categoriesTextBox.Text = selectComponentDialog.Selection;
                }

            }
            catch (Exception bla)
            {
                // Errors from loading categories or from the dialog go to the message service
                // instead of propagating out of the click handler.
                TestDrvLogMsgStorage.APEnvironment.MessageService.Error(bla.Message, "TestManagerMsgStorageStoreMsgSelectCategories", new object[] { });
            }
        }

		private void _backendComboBox_SelectedIndexChanged (object sender, EventArgs e)
		{
			// Clipboard needs no options, so both the label and the text box are hidden for it.
			if (this._backendComboBox.SelectedItem.Equals(StoreBackends.Clipboard.ToString ())) {
				this._backendOptionsLabel.Visible = false;
				this._backendOptionsTextBox.Visible = false;
			} else {
				this._backendOptionsLabel.Visible = true;
				this._backendOptionsTextBox.Visible = true;
			}

			if (this._backendComboBox.SelectedItem.Equals(StoreBackends.PlainTextFile.ToString ())) {
				// The options box holds a file name for PlainTextFile, which SaveAndValidate
				// requires to be non-blank.
				this._backendOptionsLabel.Text = PELTELOR.ElreVia.TMLogMsgStorage.Strings.FileName;
			} else {
				this._backendOptionsLabel.Text = PELTELOR.ElreVia.TMLogMsgStorage.Strings.BackendOptions;
			}
		}



    }
}
