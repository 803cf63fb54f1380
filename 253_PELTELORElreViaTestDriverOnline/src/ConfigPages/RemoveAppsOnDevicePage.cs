/*
 * Edits the single DeviceName setting of a test action with a select-object control that is
 * created at runtime and placed beside the device label. Reload puts the stored path into the
 * control, stores it when the action has no configuration yet, and then validates. SaveAndValidate
 * also runs from the control's Validating event: it writes the path back and then validates.
 * Validate takes messages from the action when it implements IValidateableObject, otherwise from
 * the test runner. It shows any configuration message named DeviceName on the select control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_online_removeappsondevice.htm")]
    public partial class RemoveAppsOnDevicePage : UserControl, ITestCaseConfiguratorPage2
    {
        #region Data Members

        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// Created through APEnvironment rather than in the designer, so code adds it to the layout
        /// and hooks its events.
        /// </summary>
        private readonly ISelectObjectControl _selectObjectControl;

        #endregion

        #region Constructors

        public RemoveAppsOnDevicePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the select control must exist before InitiallizeSelectObject adds it to
        /// the table and before its Validating event can be hooked.
        /// </summary>
        public RemoveAppsOnDevicePage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            _selectObjectControl = APEnvironment.CreateSelectObjectControl();
            InitiallizeSelectObject();
            _selectObjectControl.Control.Validating += new System.ComponentModel.CancelEventHandler(OnValidating_SaveAndValidate);
        }

        #endregion
        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get
            {
                return null;
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public void Reload()
        {
            // A missing key gives an empty path.
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("DeviceName", string.Empty);

            // Stores the loaded path when the action has no configuration yet, so the DeviceName
            // key exists before validation.
            if (_action.Configuration.Count == 0) // Initialize Defaults, if nothing configured yet
                Save();

            string dummy;
            Control dummyControl;
            // The message and control are discarded; this call only updates the error shown on the
            // select control.
            Validate(out dummy, out dummyControl);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            Save();

            // Save runs first so the action is validated against the path currently in the
            // control.
            return Validate(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(PELTELOR.ElreVia.TestDriverOnline.Strings.Error_NotSupported);
        }

        #endregion

        #region Methods

        private void InitiallizeSelectObject()
        {
            // Passes ObjectValidators.IsDeviceObject as the callback that decides which objects
            // the control accepts.
            _selectObjectControl.AllowedObjectCallback = new AllowedObjectDelegate(ObjectValidators.IsDeviceObject);
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // Column 1, row 0 puts the control beside the device label, which the designer places
            // at column 0, row 0. The Left and Right anchors stretch it across that column.
            _tableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
        }
        public void Save()
        {
            // The path is written every time, even when it is empty.
            _dataAccess.UpdateString("DeviceName", _selectObjectControl.ObjectPath);
        }

        public bool CanSave
        {
            get
            {
                return true;
            }
        }

        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // The select control shows its own error, so it is cleared through SetError rather
            // than through an error provider.
            _selectObjectControl.SetError("");

            // first try to get messages from the test action directly
            ICollection<IMessage> messages;
            IValidateableObject internalTestAction = _action as IValidateableObject;
            if (internalTestAction != null)
            {
                internalTestAction.Validate();
                messages = internalTestAction.ValidationMessages;
            }
            else
                messages = TestRunner.Instance.ValidateConfiguration(_action);

            if (messages == null || messages.Count == 0) // no messages -> everything's fine.
                return true;

            foreach (IMessage message in messages)
            {
                IConfigurationMessage configurationMessage = message as IConfigurationMessage;
                if (configurationMessage == null) // not suitable to show in UI...
                    continue;

                switch (configurationMessage.Name)
                {
                    case "DeviceName":
                        // Only the first DeviceName message fills the out values; each one calls
                        // SetError, so the last text stays on the control.
                        if (failedControl == null)
                        {
                            stMessage = configurationMessage.Text;
                            failedControl = _selectObjectControl.Control;
                        }
                        _selectObjectControl.SetError(configurationMessage.Text);
                        break;
                }
            }
            // Messages that are not configuration messages, or that have any name other than
            // DeviceName, leave failedControl null and so yield true.
            return (failedControl == null);
        }

        /// <summary>
        /// Ignores the result and leaves e.Cancel unset, so leaving the control stores the path and
        /// refreshes the error without holding focus.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string dummyMessage;
            Control dummyControl;
            SaveAndValidate(out dummyMessage, out dummyControl);
        }

        #endregion
    }
}
