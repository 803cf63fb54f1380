/*
 * A WinForms page that edits two settings of a test action, ImplicitImport and ImportPath, through
 * a check box and a text box. Reload reads both settings into the controls, stores defaults when
 * the action has no configuration yet, and then validates. The designer wires both controls'
 * Validating events to OnValidating_SaveAndValidate, so leaving either control writes its value
 * back before validation runs. Validation uses the action itself when it is an IValidateableObject
 * and otherwise asks TestRunner. Messages are mapped back to controls as error icons.
 */
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverScripting.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_scripting_executescript.htm")]
    public partial class ConfigureScriptPage : UserControl, ITestCaseConfiguratorPage2
    {
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;

        /// <summary>
        /// Only the action constructor sets _action and _dataAccess, which Reload, Save and
        /// Validate all use.
        /// </summary>
        public ConfigureScriptPage()
        {
            InitializeComponent();
        }

        public ConfigureScriptPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
        }

        #region ITestCaseConfiguratorPage2 Members

        public string PageName  {   get { return Strings.ConfigureScriptPage_PageName_Configuration; } }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // A missing setting reads as the default: true for ImplicitImport and an empty string
            // for ImportPath.
            _implicitImportCheckBox.Checked = _dataAccess.ReadBool("ImplicitImport", true);
            _importPathTextBox.Text = _dataAccess.ReadString("ImportPath", string.Empty);
            UpdateDisplayTabs();

            // With no stored configuration, Save writes the defaults just shown. For example,
            // ImplicitImport becomes true and ImportPath is removed, so validation sees real
            // entries.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }

            string message;
            Control failedControl;
            // The result is discarded; this call only sets the error icons.
            Validate(out message, out failedControl);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Saving comes first so validation judges the values now in the controls, not the
            // previously stored ones.
            Save();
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

        #endregion

        private void UpdateDisplayTabs()
        {
        }

        public void Save()
        {
            _dataAccess.UpdateBool("ImplicitImport", _implicitImportCheckBox.Checked);

            // An empty path deletes the key rather than storing an empty string.
            if (!string.IsNullOrEmpty(_importPathTextBox.Text))
            {
                _dataAccess.UpdateString("ImportPath", _importPathTextBox.Text);
            }
            else
            {
                _dataAccess.Remove("ImportPath");
            }
        }

        public bool CanSave  {   get { return true; }    }

        /// <summary>
        /// Clears both error icons and then sets an icon for every message named ImplicitImport or
        /// ImportPath. It returns false only if such a message exists. Messages with other names,
        /// or ones that are not IConfigurationMessage, are ignored.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            _errorProvider.SetError(_implicitImportCheckBox, string.Empty);
            _errorProvider.SetError(_importPathTextBox, string.Empty);

            ICollection<IMessage> messageCollection;
            var valObject = _action as IValidateableObject;
            if (valObject != null)
            {
                valObject.Validate();
                messageCollection = valObject.ValidationMessages;
            }
            else
            {
                messageCollection = TestRunner.Instance.ValidateConfiguration(_action);
            }

            if (messageCollection != null && messageCollection.Count > 0)
            {
                foreach (var validationMsg in messageCollection)
                {
                    var msg = validationMsg as IConfigurationMessage;
                    if (msg != null)
                    {
                        switch (msg.Name)
                        {
                            case "ImplicitImport":
                                // Only the first matching message fills stMessage and
                                // failedControl. With an ImportPath message followed by an
                                // ImplicitImport message, the text box is reported, yet both
                                // controls get icons.
                                if (failedControl == null)
                                {
                                    stMessage = msg.Text;
                                    failedControl = _implicitImportCheckBox;
                                }
                                _errorProvider.SetError(_implicitImportCheckBox, msg.Text);
                                break;
                            case "ImportPath":
                                if (failedControl == null)
                                {
                                    stMessage = msg.Text;
                                    failedControl = _importPathTextBox;
                                }
                                _errorProvider.SetError(_importPathTextBox, msg.Text);
                                break;
                        }
                    }
                }
            }
            return failedControl == null;
        }

        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string message;
            Control control;
            // e.Cancel is never set, so focus may leave the control even when validation fails.
            SaveAndValidate(out message, out control);
        }
    }
}
