/*
 * Lets the user edit a table of variables to compare for a test action, plus a compare timeout,
 * and stores both in the action's configuration. The table view and the timeout text box both use
 * one CompareVariableListModel, which loads from and saves to the data access object built from
 * the action. Reload fills the model and appends an empty row for new entries, and each accepted
 * edit of a non-empty last row appends another. Leaving the table or the timeout box saves the
 * model and validates again, and Validate turns configuration messages named CompareTimeout or
 * Table into error icons beside those two controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_monitoring_comparevariablelist.htm")]
    public partial class CompareVariableListPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// One model instance serves both the tree table view and the timeout binding source, so
        /// both show the same data; its Load and Save go through _dataAccess.
        /// </summary>
        private readonly CompareVariableListModel _model = new CompareVariableListModel();

        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;

        ///////////////////////////////////////////////////////////////////////////
        /// construction/destruction
        
        public CompareVariableListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor sets _action and _dataAccess and attaches the model to the view
        /// and the binding source; the parameterless one only builds the controls.
        /// </summary>
        public CompareVariableListPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);

            _variablesTreeTableView.Model = _model;
            _delayBindingSource.DataSource = _model;
            // A negative padding moves the error icon inward over the right edge of the control.
            _errorProvider.SetIconPadding(_timeoutTextBox, -20);
            _errorProvider.SetIconPadding(_variablesTreeTableView, -20);
        }

        ///////////////////////////////////////////////////////////////////////////
        /// ITestCaseConfiguratorPage2
        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }        
        
        public void Reload()
        {
            // Updates are suspended while the model reloads, so the view redraws once after the
            // trailing empty row has been appended.
            _variablesTreeTableView.BeginUpdate();
            _model.Load(_dataAccess, null);

            _model.AddNewNode();
            
            _variablesTreeTableView.EndUpdate();

            // An action with no stored configuration yet gets the model's current state written at
            // once, so the validation below works on saved values.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }

            // The result and the outputs are thrown away; this call only refreshes the error
            // icons.
            string stMessage;
            Control failedControl;
            Validate(out stMessage, out failedControl);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Saving comes before validating, so the checked configuration is what the page
            // currently shows.
            _model.Save(_dataAccess);
            return Validate(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        private void _variablesTreeTableView_SelectionChanged(object sender, EventArgs e)
        {
            _removeButton.Enabled = _variablesTreeTableView.SelectedNodes.Count > 0;
        }

        private void _removeButton_Click(object sender, EventArgs e)
        {
            var selectedNodes = _variablesTreeTableView.SelectedNodes;

            // Each selected view node is mapped back to its model node; Cast throws
            // InvalidCastException if a model node is not a CompareVariableListNode.
            _model.Remove(selectedNodes.Select(_variablesTreeTableView.GetModelNode).Cast<CompareVariableListNode>());
        }

        private void _variablesTreeTableView_AfterEditAccepted(object sender, PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventArgs e)
        {
            // After an edit, a new empty row is added only when the last row is no longer empty,
            // so a still-empty last row does not get a second blank row below it.
            if (_model.Count > 0 && !_model[_model.Count - 1].isEmpty)
            {
                _model.AddNewNode();
            }
        }

        public void Save()
        {
            _model.Save(_dataAccess);
        }

        public bool CanSave
        {
            get { return true; }
        }

        ///////////////////////////////////////////////////////////////////////////
        /// content management
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Old error icons are cleared first, so only the messages from this run stay visible.
            _errorProvider.SetError(_timeoutTextBox, string.Empty);
            _errorProvider.SetError(_variablesTreeTableView, string.Empty);

            ICollection<IMessage> messages;

            // An action that validates itself supplies its own messages; otherwise the model
            // checks its rows.
            var validateableObject = _action as IValidateableObject;
            if (validateableObject != null)
            {
                validateableObject.Validate();
                messages = validateableObject.ValidationMessages;
            }
            else
            {
                messages = _model.Validate();
            }

            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            // The first matching message sets stMessage and failedControl, and later ones only add
            // error icons. Messages with other names or types are skipped, so they alone leave the
            // result true.
            foreach (var message in messages)
            {
                var configurationItem = message as IConfigurationMessage;
                if (configurationItem != null)
                {
                    switch (configurationItem.Name)
                    {
                        case "CompareTimeout":
                            if (failedControl == null)
                            {
                                stMessage = configurationItem.Text;
                                failedControl = _timeoutTextBox;
                            }
                            _errorProvider.SetError(_timeoutTextBox, configurationItem.Text);
                            break;                            

                        case "Table":
                            if (failedControl == null)
                            {
                                stMessage = configurationItem.Text;
                                failedControl = _variablesTreeTableView;
                            }
                            _errorProvider.SetError(_variablesTreeTableView, configurationItem.Text);
                            break;
                    }
                }
            }

            return failedControl == null;
        }

        /// <summary>
        /// e.Cancel is never set, so focus may leave the control even when validation fails.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }
    }
}
