/*
 * Edits three settings of a test action: the ApplicationName path picked in a runtime-created
 * select control, the ResetMode chosen with three radio buttons, and the ForceImmediateKill check
 * box. Reload maps the stored values onto the controls and falls back to Warm when the mode is
 * missing or cannot be parsed. It then writes the values back if the action has no configuration
 * and validates. Save turns the controls back into a string path, an enum name and a boolean.
 * SaveAndValidate runs from each editing control's Validating event, saving first and then
 * validating. Validate sends configuration messages named after a setting key to the select
 * control, the mode group box or the check box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_online_resetapplication.htm")]
    public partial class ResetApplicationPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region Data Members

        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// Picker created at runtime with ObjectValidators.IsApplicationObject as its
        /// allowed-object callback and placed beside the application label.
        /// </summary>
        private readonly ISelectObjectControl _selectObjectControl;

        #endregion

        #region Constructors

        public ResetApplicationPage()
        {
            InitializeComponent();
        }

        public ResetApplicationPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            _selectObjectControl = APEnvironment.CreateSelectObjectControl();
            InitiallizeSelectObject();
            // A negative padding moves the group box's error icon 20 pixels onto the box instead
            // of leaving a gap beside it.
            _errorProvider.SetIconPadding(_modeGroupBox, -20);
            // Hooked here because the picker does not exist in the designer; the radio buttons and
            // check box are hooked in InitializeComponent.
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
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("ApplicationName", string.Empty);

            ResetOption resetOption;
            // The default is the name Warm, so a missing key selects Warm. This Enum.TryParse
            // overload is case-sensitive and also accepts numeric text. "Cold" selects Cold, while
            // "cold" fails and reaches the else branch. A number that is not a named value parses
            // but falls to default. Both of those end at Warm.
            if (Enum.TryParse<ResetOption>(_dataAccess.ReadString("ResetMode", ResetOption.Warm.ToString()), out resetOption))
            {
                switch (resetOption)
                {
                    case ResetOption.Cold:
                        // Checking one radio button clears the others in the same panel, so only
                        // one mode shows as selected.
                        _resetColdRadioButton.Checked = true;
                        break;
                    case ResetOption.Original:
                        _resetOriginalRadioButton.Checked = true;
                        break;
                    case ResetOption.Warm:
                    default:
                        _resetWarmRadioButton.Checked = true;
                        break;
                }
            }
            else
                _resetWarmRadioButton.Checked = true;

            _forceImmediateKillCheckBox.Checked = _dataAccess.ReadBool("ForceImmediateKill", false);

            // Stores the values just loaded, including the Warm fallback, when the action has no
            // configuration yet.
            if (_action.Configuration.Count == 0) // Initialize Defaults, if nothing configured yet
                Save();

            string dummy;
            Control dummyControl;
            // The message and control are discarded; this call only refreshes the error displays.
            Validate(out dummy, out dummyControl);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Saving first means the action is validated against the current selections.
            Save();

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
            _selectObjectControl.AllowedObjectCallback = new AllowedObjectDelegate(ObjectValidators.IsApplicationObject);
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _tableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
        }
        public void Save()
        {
            _dataAccess.UpdateString("ApplicationName", _selectObjectControl.ObjectPath);

            ResetOption resetOption;
            // The checks run in the order Cold, Warm, Original. If no button is checked, the mode
            // still falls back to Warm, matching Reload.
            if (_resetColdRadioButton.Checked)
                resetOption = ResetOption.Cold;
            else if (_resetWarmRadioButton.Checked)
                resetOption = ResetOption.Warm;
            else if (_resetOriginalRadioButton.Checked)
                resetOption = ResetOption.Original;
            else
                resetOption = ResetOption.Warm;
            // The enum name is stored, so Original becomes the string Original, which Reload
            // parses back.
            _dataAccess.UpdateString("ResetMode", resetOption.ToString());
            // Written as true or false every time, so the key always exists after Save.
            _dataAccess.UpdateBool("ForceImmediateKill", _forceImmediateKillCheckBox.Checked);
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
            // All three places an error can appear are cleared before the new messages are
            // applied.
            _selectObjectControl.SetError("");
            _errorProvider.SetError(_modeGroupBox, "");
            _errorProvider.SetError(_forceImmediateKillCheckBox, "");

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

                // Keys are matched by exact name. The first match in message order sets stMessage
                // and failedControl; later matches only update their own control's error text.
                switch (configurationMessage.Name)
                {
                    case "ApplicationName":
                        if (failedControl == null)
                        {
                            stMessage = configurationMessage.Text;
                            failedControl = _selectObjectControl.Control;
                        }
                        _selectObjectControl.SetError(configurationMessage.Text);
                        break;
                    case "ResetMode":
                        if (failedControl == null)
                        {
                            stMessage = configurationMessage.Text;
                            failedControl = _modeGroupBox;
                        }
                        _errorProvider.SetError(_modeGroupBox, configurationMessage.Text);
                        break;
                    case "ForceImmediateKill":
                        if (failedControl == null)
                        {
                            stMessage = configurationMessage.Text;
                            failedControl = _forceImmediateKillCheckBox;
                        }
                        _errorProvider.SetError(_forceImmediateKillCheckBox, configurationMessage.Text);
                        break;
                }
            }
            // True when no configuration message named ApplicationName, ResetMode or
            // ForceImmediateKill was found, even if other messages exist.
            return (failedControl == null);
        }

        /// <summary>
        /// Ignores the result and leaves e.Cancel false, so leaving any editing control saves and
        /// refreshes the errors without keeping focus there.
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
