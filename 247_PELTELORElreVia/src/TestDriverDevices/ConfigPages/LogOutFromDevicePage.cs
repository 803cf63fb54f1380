/*
 * Provides a Windows Forms page where a test action's target device is chosen by object path and
 * stored under the "DevicePath" key of the action's configuration. The constructor that takes an
 * action creates the data accessor and the device picker, places the picker in the layout and
 * hooks its Validating event. Reload copies the stored path into the picker, while SaveAndValidate
 * writes the picker's path back and then shows validation errors. Only that constructor sets the
 * action, accessor and picker, so it must be used before Reload or Save.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_logoutfromdevice.htm")]
    public class LogOutFromDevicePage : UserControl, ITestCaseConfiguratorPage2, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Test action whose Configuration entries are edited; _dataAccess reads and writes its
        /// keys, and the picker is created at runtime rather than by the designer.
        /// </summary>
        readonly ITestAction _action;
        readonly ITestDataAccess _dataAccess;
        readonly ISelectObjectControl _selectObjectControl;

        private IContainer components;
        private GroupBox _deviceGroupBox;
        private TableLayoutPanel tableLayoutPanel1;
        private Label _pathLabel;

        /// <summary>
        /// Builds only the designer controls; the action-related fields stay null.
        /// </summary>
        public LogOutFromDevicePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// this() runs first so tableLayoutPanel1 exists before InitiallizeSelectObject adds the
        /// picker to it.
        /// </summary>
        public LogOutFromDevicePage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);
            _selectObjectControl = APEnvironment.CreateSelectObjectControl();
            InitiallizeSelectObject();

            // Saves and revalidates whenever the picker validates, so error marks follow edits
            // without an explicit save.
            _selectObjectControl.Control.Validating += new System.ComponentModel.CancelEventHandler(OnValidating_SaveAndValidate);
        }

        #region ITestCaseConfiguratorPage2 Members
        public string PageName
        {
            get { return null; }
        }

        public System.Windows.Forms.Control Control
        {
	        get { return this; }
        }	
	
        public void Reload()
        {
            // A missing key yields an empty path.
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("DevicePath", string.Empty);
            // A configuration with no entries gets the loaded value written at once, so the key
            // exists even if nothing is edited.
            if (_action.Configuration.Count == 0)
                Save();
            string s;
            Control c;
            // Called only to set the picker's error mark; the message and failed control are
            // discarded.
            Validate(out s, out c);
        }

        public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
        {
		    stMessage = null;
		    failedControl = null;
		    Save();
            // Save runs first because validation checks the action's stored configuration, not the
            // picker's current text.
            return Validate(out stMessage, out failedControl);
        }

        #endregion
	
        #region ICommandTarget Members
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
        #endregion

        #region private methodes
        void InitiallizeSelectObject()
        {
            // Limits selectable objects to those the device check accepts.
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // Column 1, row 0 puts the picker beside _pathLabel, which the designer placed at
            // column 0, row 0.
            tableLayoutPanel1.Controls.Add(_selectObjectControl.Control, 1, 0);
        }

        public void Save()
        {
            _dataAccess.UpdateString("DevicePath", _selectObjectControl.ObjectPath);
        }
        #endregion
	
        #region ITestCaseConfiguratorPage2 Members
        public bool CanSave
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Validates the configuration described by this page and sets the error provider state of all
        /// controls not being set correctly. 
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // clear all error messages
            _selectObjectControl.SetError(string.Empty);

            ICollection<IMessage> validationMessages = null;
            // An action that validates itself is asked directly; otherwise the static validator
            // for the logout action checks its configuration.
            IValidateableObject validateableObject = _action as IValidateableObject;
            if (validateableObject != null)
            {
                // ask action for validation messages
                validateableObject.Validate();
                validationMessages = validateableObject.ValidationMessages;
            }
            else
                // ask action for validation messages cause it does not supply the interface IValidateableObject
                validationMessages = TestActionLogoutFromDevice.ValidateConfiguration(_action);

            // A null or empty message collection counts as valid.
            if (validationMessages == null || validationMessages.Count == 0)
                return true; // OK! no validation errors

            // go through all messages and set error flags at GUI
            foreach (IMessage currentMessage in validationMessages)
            {
                IConfigurationMessage currentConfigMessage = currentMessage as IConfigurationMessage;
                if (currentConfigMessage == null)
                    continue;

                // Only messages named "DevicePath" affect this page; others are ignored and cannot
                // make the result false.
                if (currentConfigMessage.Name == "DevicePath")
                {
                    // The first matching message becomes the reported one, while each SetError
                    // replaces the shown text, so messages A then B report A but display B.
                    if (failedControl == null)
                    {
                        stMessage = currentConfigMessage.Text;
                        failedControl = _selectObjectControl.Control;
                    }
                    _selectObjectControl.SetError(currentConfigMessage.Text);
                }
            } // end foreach

            return failedControl == null;
        } // end Validate

        void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            // The result is ignored and e.Cancel is never set, so focus can always leave the
            // picker.
            SaveAndValidate(out stMessage, out failedControl);
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LogOutFromDevicePage));
            _deviceGroupBox = new GroupBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            _pathLabel = new Label();
            _deviceGroupBox.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _deviceGroupBox
            // 
            resources.ApplyResources(_deviceGroupBox, "_deviceGroupBox");
            _deviceGroupBox.Controls.Add(tableLayoutPanel1);
            _deviceGroupBox.Name = "_deviceGroupBox";
            _deviceGroupBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_pathLabel, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _pathLabel
            // 
            resources.ApplyResources(_pathLabel, "_pathLabel");
            _pathLabel.Name = "_pathLabel";
            // 
            // LogOutFromDevicePage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_deviceGroupBox);
            Name = "LogOutFromDevicePage";
            _deviceGroupBox.ResumeLayout(false);
            _deviceGroupBox.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
