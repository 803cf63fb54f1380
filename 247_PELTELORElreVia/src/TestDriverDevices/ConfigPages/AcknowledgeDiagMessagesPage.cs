using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager.Controls;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_acknowledgediagmessages.htm")]
    public partial class AcknowledgeDiagMessagesPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region members
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        private readonly ISelectObjectControl _selectObjectControl;
        #endregion

        #region constructors
        /// <summary>
        /// Default
        /// </summary>
        public AcknowledgeDiagMessagesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize a new instance of AcknowledgeDiagMessagesPage.
        /// </summary>
        /// <param name="action">An AcknowledgeDiagMessages test action.</param>
        public AcknowledgeDiagMessagesPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);

            _selectObjectControl = APEnvironment.CreateSelectObjectControl();
            InitiallizeSelectObject();

            // Leaving the picker saves and checks at once, without waiting for the host to call
            // SaveAndValidate.
            _selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
        }
        #endregion

        #region ITestCaseConfiguratorPage2 Members
        /// <summary>
        /// Name of the page.
        /// </summary>
        public string PageName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The control to display on the page.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Reloads the pages content from the test case.
        /// Called after the page has been initialized.
        /// </summary>
        public void Reload()
        {
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("DeviceName", string.Empty);

            // An empty configuration gets the "DeviceName" key written once from the picker, which
            // is still empty on a new step, so validation below sees the key.
            if (_action.Configuration.Count == 0)
            {
                Save();     // initialize parameter with default values
            }

            string stMessage;
            Control failedControl;
            // Runs only to mark the picker with errors already in the stored configuration when
            // the page opens; the message and control outputs are not used.
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Validates all input values and stores them if there is no validation error.
        /// </summary>
        /// <param name="stMessage">
        /// Outputs the validation messages if the validation fails.
        /// </param>
        /// <param name="failedControl">
        /// Outputs the control that does not validate.
        /// </param>
        /// <returns>
        /// Returns true if the validation is successful; otherwise, false.
        /// </returns>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            
            // Validation reads the action's configuration, not the picker, so the picker's path
            // has to be written before checking.
            this.Save();

            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Check whether the given standard command is supported.
        /// </summary>
        /// <param name="commandGuid">
        /// The Guid of the standard command to check.
        /// </param>
        /// <returns>
        /// True, if this command supports the given standard command; otherwise false.
        /// </returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Always false, so hosts should not call ExecuteStandardCommand, which always throws.
            return false;
        }

        /// <summary>
        /// Executes the given standard command.
        /// </summary>
        /// <param name="commandGuid">
        /// The Guid of the command to execute.
        /// </param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
        #endregion

        #region private methods
        private void InitiallizeSelectObject()
        {
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // Column 1, row 0 puts the picker beside the label in column 0.
            _mainTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
        }

       
        /// <summary>
        /// Saves the current state.
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("DeviceName", _selectObjectControl.ObjectPath);
        }

        /// <summary>
        /// Gets a value indicating wheter the data in controls readable.
        /// </summary>
        public bool CanSave
        {
            get { return true; }
        }

        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Clears the previous error first, so a corrected path does not keep showing an old
            // message.
            _selectObjectControl.SetError("");

            ICollection<IMessage> Messages;
            IValidateableObject validate = _action as IValidateableObject;
            if (validate != null)
            {
                validate.Validate();
                Messages = validate.ValidationMessages;
            }
            else
            {
                Messages = TestActionAcknowledgeDiagMessages.ValidateConfiguration(_action);
            }
            // A null or empty message collection counts as valid.
            if (Messages == null || Messages.Count == 0)
            {
                return true;
            }

            foreach (IMessage message in Messages)
            {
                var configurationMessage = message as IConfigurationMessage;
                if (configurationMessage == null)
                {
                    // Messages that are not configuration messages are skipped and never fail the
                    // page.
                    continue;
                }
                if (configurationMessage.Name == "DeviceName")
                {
                    // The first "DeviceName" message fills the outputs, while each later one
                    // replaces the picker's error text, so the picker shows the last one.
                    if (failedControl == null)
                    {
                        stMessage = configurationMessage.Text;
                        failedControl = _selectObjectControl.Control;
                    }
                    _selectObjectControl.SetError(configurationMessage.Text);
                }
            }
 
            // Only "DeviceName" messages can make the page fail.
            return failedControl == null;
        }

        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            // The result only marks the picker; e.Cancel stays false, so focus is never kept in
            // the control.
            this.SaveAndValidate(out stMessage, out failedControl);
        }
        #endregion
    }
}
