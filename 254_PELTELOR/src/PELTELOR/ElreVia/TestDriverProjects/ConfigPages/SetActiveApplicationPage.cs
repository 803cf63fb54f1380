using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    /// <summary>
    /// The UI to edit test action SetActiveApplication
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_test_action_projects_setactiveapplication.htm")]
    public partial class SetActiveApplicationPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region Fields

        private readonly ITestAction _action;
        private readonly ISelectObjectControl _selectObjectControl;
        private readonly ITestDataAccess _dataAccess;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SetActiveApplicationPage"/> class.
        /// </summary>
        /// <param name="action">The action that will be edited</param>
        public SetActiveApplicationPage(ITestAction action)
        {
            InitializeComponent();

            // This control is created by guid at run time, not by the designer, so it is placed
            // here in column 1, row 0, beside the label.
            _selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
            // Only objects that pass IsApplicationObject can be picked.
            _selectObjectControl.AllowedObjectCallback = new AllowedObjectDelegate(ObjectValidators.IsApplicationObject);
            // Anchored left and right so it stretches with its table column.
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _tableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);
            // The designer does not know this control, so its Validating is hooked here. Picking
            // an object stores and checks it when focus leaves.
            _selectObjectControl.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
        }

        /// <summary>
        /// Gets the name of the page.
        /// </summary>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }
        
        /// <summary>
        /// Reloads the data of the selected action and overwrites the state of the UI controls.
        /// </summary>
        public void Reload()
        {
            // A missing "AppName" key yields an empty path.
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("AppName", string.Empty);
            // An action with no stored configuration gets the shown value written back, so
            // validation sees a real entry.
            if(_action.Configuration.Count == 0)
            {
                Save();
            }
            string stMessage;
            Control failedControl;
            // Only updates the error mark. The result is dropped.
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Stores the actual data back into test manager and validates the new settings
        /// </summary>
        /// <param name="stMessage">An error or warning that occured during validation</param>
        /// <param name="failedControl">Set this parameter to the control that causes a validation message</param>
        /// <returns>
        /// <b>true</b> if the data can be stored without errors, otherwise <b>false</b>
        /// </returns>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Save comes first, since validation reads the stored configuration, not the control.
            Save();
            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Checks, if the page supports the given standard command. Used to activate UI elements (eg. buttons).
        /// </summary>
        /// <param name="commandGuid">The guid of the standard command</param>
        /// <returns>
        /// <b>true</b> if the page supports the given standard command, otherwise <b>false</b>
        /// </returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        /// <summary>
        /// Executes the given standard command
        /// </summary>
        /// <param name="commandGuid">The guid of the standard command</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Never supported. CanExecuteStandardCommand always returns false.
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        /// <summary>
        /// Saves the configured data of the page into test manager configuration
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("AppName", _selectObjectControl.ObjectPath);
        }

        /// <summary>
        /// Is set to True if the current action is modified such that
        /// a Save can be done. Otherwise it is set to false.
        /// </summary>
        /// <value><c>true</c> if this instance can save; otherwise, <c>false</c>.</value>
        public bool CanSave
        {
            get { return true; }
        }

        #region Private methods

        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // This page has no ErrorProvider. The select control shows its own mark, cleared here
            // before each check.
            _selectObjectControl.SetError("");
            ICollection<IMessage> messages;
            IValidateableObject ivalidateableAction = _action as IValidateableObject;
            if (ivalidateableAction != null)
            {
                ivalidateableAction.Validate();
                messages = ivalidateableAction.ValidationMessages;
            }
            else
            {
                messages = TestActionSetActiveApplication.ValidateConfiguration(_action);
            }

            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            //Attribute errors are bound to their controls
            foreach (IMessage message in messages)
            {
                IConfigurationMessage configMessage = message as IConfigurationMessage;
                if (configMessage != null)
                {
                    switch (configMessage.Name)
                    {
                        case "AppName":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                // The hosted Control is returned so the caller can focus it. The
                                // interface itself is not a Control.
                                failedControl = _selectObjectControl.Control;
                            }
                            _selectObjectControl.SetError(configMessage.Text);
                            break;
                    }
                }
            }
            // Messages not named "AppName", or that are not configuration messages, do not make
            // this fail.
            return failedControl == null;
        }

        /// <summary>
        /// Never sets e.Cancel, so leaving the control is never blocked.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }

        #endregion
    }
}
