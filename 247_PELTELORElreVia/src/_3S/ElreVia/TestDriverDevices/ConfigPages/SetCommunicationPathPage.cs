/*
 * Provides the configuration page for a test action that sets a device's communication path: a
 * device object, a gateway, one of four ways to reach the target (TargetAddress, TargetName,
 * LocalPlc or TargetIpOrDns), and optional instance number, device type, device ID and certificate
 * handling. Reload reads the action's stored keys through the test data access, picks the radio
 * button, then fills and enables the matching controls. Save writes the controls back under the
 * same key names and keeps only the key of the selected mode. Validate asks the action for its
 * messages and maps each message name back to the control that edits that key. Validating events
 * on the editors and the gateway dialog call Save and then Validate, so the stored configuration
 * follows the user's edits.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Config;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    /// <summary>
    /// A user control page that edits one test action's communication path; Reload, Save and
    /// Validate work through the action, data access and object picker, which only the one-argument
    /// constructor sets.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_setcommunicationpath.htm")]
    public class SetCommunicationPathPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// The action being configured; Reload checks its Configuration for emptiness and Validate
        /// gets validation messages from it.
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// Key/value access to the action's configuration, created from the action; each key this
        /// page uses (DeviceName, GatewayName, TargetAddress and so on) is read and written through
        /// it.
        /// </summary>
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// Device object picker created by the environment and placed into the layout in code
        /// rather than by the designer; its ObjectPath is stored as DeviceName.
        /// </summary>
        private readonly ISelectObjectControl _selectObjectControl;

        /// <summary>
        /// Designer container that owns the error provider, tool tip and context menu, so that
        /// Dispose releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label _deviceNameLabel;
        private Label _gatewayNameLabel;
        private RadioButton _targetAddressRadioButton;
        private RadioButton _targetNameRadioButton;
        private RadioButton _localPlcRadioButton;
        private TableLayoutPanel _instanceNumberTableLayoutPanel;
        private CheckBox _instanceNumberCheckBox;
        private ComboBox _instanceNumberComboBox;
        private Button _gatewayNameButton;
        private TextBox _gatewayNameTextBox;
        private TextBox _targetAddressTextBox;
        private TextBox _targetNameTextBox;
        private ErrorProvider _errorProvider;
        private ToolTip _toolTip;
        private Label _lblCertificateHandling;
        private ComboBox _certificateHandlingComboBox;
        private CheckBox _deviceIdCheckBox;
        private TextBox _deviceIdTextBox;
        private TextBox _deviceTypeTextBox;
        private CheckBox _deviceTypeCheckBox;
        private ContextMenuStrip contextMenuStrip1;
        private RadioButton _ipOrDnsRadioButton;
        private TextBox _ipOrDnsTextBox;

        #region constructor
        //dont remove this default constructor for use in designer
        public SetCommunicationPathPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the designer setup first through this(), then creates the data access and the
        /// picker, which must exist before InitiallizeSelectObject puts the picker into the layout.
        /// </summary>
        public SetCommunicationPathPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);
            _selectObjectControl = APEnvironment.CreateSelectObjectControl();

            InitiallizeSelectObject();

            // Negative padding moves each error icon inward over the right end of its control
            // rather than beside it; the instance number combo box gets a larger offset of -30.
            _errorProvider.SetIconPadding(_gatewayNameTextBox, -20);
            _errorProvider.SetIconPadding(_instanceNumberComboBox, -30);
            _errorProvider.SetIconPadding(_targetAddressTextBox, -20);
            _errorProvider.SetIconPadding(_targetNameTextBox, -20);
            _errorProvider.SetIconPadding(_ipOrDnsTextBox, -20);
            _errorProvider.SetIconPadding(_deviceTypeTextBox, -20);
            _errorProvider.SetIconPadding(_deviceIdTextBox, -20);

            // The picker is created in code, so its Validating hook is attached here rather than
            // in InitializeComponent; it makes a new device selection save and revalidate.
            _selectObjectControl.Control.Validating += new System.ComponentModel.CancelEventHandler(OnValidating_SaveAndValidate);
            // Adds one combo item per HandlingMode value, in enum order, each wrapped in a
            // CertificateHandling for display.
            foreach (var item in Enum.GetValues(typeof(CertificateHandling.HandlingMode)).Cast<CertificateHandling.HandlingMode>())
            {
                _certificateHandlingComboBox.Items.Add(new CertificateHandling(item));
            }

            // Preselects DontAcceptAutomatically so that an item is selected before any Reload;
            // Save casts SelectedItem and reads its Mode.
            _certificateHandlingComboBox.SelectedItem = _certificateHandlingComboBox.Items.OfType<CertificateHandling>().FirstOrDefault(x => x.Mode == CertificateHandling.HandlingMode.DontAcceptAutomatically);
        }
        #endregion

        #region ITestConfiguratorPage interface Members

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Copies the stored configuration into the controls in a fixed order: read the keys, set
        /// the radio buttons, recompute enabled states, fill the mode's text box and the optional
        /// fields, save if the configuration is empty, then show validation icons.
        /// </summary>
        public void Reload()
        {
            string objectPath = _dataAccess.ReadString("DeviceName", String.Empty);
            string gatewayName = _dataAccess.ReadString("GatewayName", String.Empty);
            // The mode is recognised by which key exists, not by its value, because Save removes
            // the keys of the modes not chosen; an empty stored string still selects its mode.
            bool exists_targetAddress = _dataAccess.Exists("TargetAddress");
            string targetAddress = _dataAccess.ReadString("TargetAddress", String.Empty);
            bool exists_targetName = _dataAccess.Exists("TargetName");
            string targetName = _dataAccess.ReadString("TargetName", String.Empty);
            // LocalPlc defaults to true, so a configuration with no keys opens in LocalPlc mode:
            // no target key exists, and only this radio is set to true.
            bool localPlc = _dataAccess.ReadBool("LocalPlc", true);
            bool exists_targetIpOrDns = _dataAccess.Exists("TargetIpOrDns");
            string targetIpOrDns = _dataAccess.ReadString("TargetIpOrDns", String.Empty);
            bool exists_instanceNumber = _dataAccess.Exists("InstanceNumber");
            string instanceNumber = _dataAccess.ReadString("InstanceNumber", String.Empty);
            bool exists_deviceID = _dataAccess.Exists("DeviceID");
            string deviceID = _dataAccess.ReadString("DeviceID", String.Empty);
            bool exists_deviceType = _dataAccess.Exists("DeviceType");
            string deviceType = _dataAccess.ReadString("DeviceType", String.Empty);
            // -1 stands for a missing value; ContertToMode turns the stored int into the mode that
            // is looked up in the combo below.
            int certificateHandling = _dataAccess.ReadInt("CertificateHandling", -1);
            
            // Only assignments of true change the selection, because sibling radio buttons in one
            // container uncheck each other; data written by Save has at most one target key, with
            // LocalPlc false unless that mode was chosen.
            _targetAddressRadioButton.Checked = exists_targetAddress;
            _targetNameRadioButton.Checked = exists_targetName;
            _localPlcRadioButton.Checked = localPlc;
            _ipOrDnsRadioButton.Checked = exists_targetIpOrDns;

            // Called directly because assigning Checked the value it already has raises no
            // CheckedChanged, and the enabled states would then keep their previous values.
            OnRadioButtons_CheckedChanged(this, new System.EventArgs());
            // Read once after the radios are set; if none is checked, the getter checks the target
            // address radio as a side effect.
            CommunicationMode communicationMode = SelectedCommunicationMode;

            _selectObjectControl.ObjectPath = objectPath;
            _gatewayNameTextBox.Text = gatewayName;
            // If no combo item matches the converted mode, FirstOrDefault yields null and the
            // combo is left with no selection.
            var certHandlingMode = CertificateHandling.ContertToMode(certificateHandling);
            _certificateHandlingComboBox.SelectedItem = _certificateHandlingComboBox.Items.OfType<CertificateHandling>().FirstOrDefault(x => x.Mode == certHandlingMode);
            _certificateHandlingComboBox.Enabled = true;

            switch (communicationMode)
            {
                case CommunicationMode.TargetAddress:
                    _targetAddressTextBox.Text = targetAddress;
                    break;

                case CommunicationMode.TargetName:
                    _targetNameTextBox.Text = targetName;
                    break;

                case CommunicationMode.TargetIpOrDns:
                    _ipOrDnsTextBox.Text = targetIpOrDns;
                    break;
            }
            
            // Overrides what OnRadioButtons_CheckedChanged set: the instance combo is enabled only
            // when its check box ends up checked, which needs both an existing key and a non-empty
            // value.
            if (communicationMode == CommunicationMode.TargetName || communicationMode == CommunicationMode.LocalPlc)
            {
                _instanceNumberCheckBox.Enabled = true;
                _instanceNumberCheckBox.Checked = exists_instanceNumber && !String.IsNullOrEmpty(instanceNumber);
                _instanceNumberComboBox.Enabled = _instanceNumberCheckBox.Checked;
                _instanceNumberComboBox.SelectedItem = instanceNumber;
            }
            else
            {
                _instanceNumberCheckBox.Enabled = _instanceNumberComboBox.Enabled = false;
            }

            // In IP/DNS mode, device type and ID are left disabled and their stored values are not
            // loaded into the text boxes; Save still writes them according to their check boxes.
            if (communicationMode == CommunicationMode.TargetIpOrDns)
            {
                _deviceTypeTextBox.Enabled = _deviceTypeCheckBox.Enabled = false;
                _deviceIdTextBox.Enabled = _deviceIdCheckBox.Enabled = false;
            }
            else
            {
                _deviceTypeCheckBox.Enabled = true;
                // A device type counts as set only when its key exists and is non-empty; Save
                // stores an empty string for an unchecked box, so an unchecked box reloads as
                // unchecked.
                _deviceTypeCheckBox.Checked = exists_deviceType && !String.IsNullOrEmpty(deviceType);
                _deviceTypeTextBox.Enabled = _deviceTypeCheckBox.Checked;
                _deviceTypeTextBox.Text = deviceType;

                _deviceIdCheckBox.Enabled = true;
                _deviceIdCheckBox.Checked = exists_deviceID && !String.IsNullOrEmpty(deviceID);
                _deviceIdTextBox.Enabled = _deviceIdCheckBox.Checked;
                _deviceIdTextBox.Text = deviceID;
            }

            //check whether we need to save already. this can happpen for example because of a parent change
            //that results in other device ID or controller address (if this device is child of the parent)
            if (_action.Configuration.Count == 0)
            {
                // Writes the values now shown, such as LocalPlc true and the preselected
                // certificate mode, into an empty configuration.
                Save();
            }
            string stMessage;
            Control failedControl;
            // Runs only to place error icons on the controls; the result and the message are
            // discarded here.
            Validate(out stMessage, out failedControl);
        }

        #region SaveAndValidate
        /// <summary>
        /// Saves before validating because validation runs on the action rather than on the
        /// controls; on failure, stMessage and failedControl give the first error found.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            Save();

            return Validate(out stMessage, out failedControl);
        }
        #endregion

        #region CanExecuteStandardCommand
        /// <summary>
        /// Reports that no standard command is supported, which matches ExecuteStandardCommand
        /// throwing for any command.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }
        #endregion

        #region ExecuteStandardCommand
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
        #endregion

        #endregion

        /// <summary>
        /// Four ways of addressing the target; each matches one radio button and, in storage,
        /// either the presence of TargetAddress, TargetName or TargetIpOrDns, or LocalPlc set to
        /// true.
        /// </summary>
        internal enum CommunicationMode
        {
            TargetAddress,
            TargetName,
            LocalPlc,
            TargetIpOrDns
        }

        /// <summary>
        /// Tests the radios in declaration order and returns the first checked one; when none is
        /// checked it checks the target address radio, which raises CheckedChanged and re-enters
        /// this getter, which then returns TargetAddress.
        /// </summary>
        internal CommunicationMode SelectedCommunicationMode
        {
            get
            {
                if (_targetAddressRadioButton.Checked)
                {
                    return CommunicationMode.TargetAddress;
                }
                else if (_targetNameRadioButton.Checked)
                {
                    return CommunicationMode.TargetName;
                }
                else if (_localPlcRadioButton.Checked)
                {
                    return CommunicationMode.LocalPlc;
                }
                else if(_ipOrDnsRadioButton.Checked)
                {
                    return CommunicationMode.TargetIpOrDns;
                }
                else
                {
                    _targetAddressRadioButton.Checked = true;
                    return CommunicationMode.TargetAddress;
                }
            }
        }

        #region init gui objects
        
        /// <summary>
        /// Limits the picker to objects accepted by IsDeviceObjectWithDirectComm and places it in
        /// row 0, column 1, spanning two columns next to the device name label.
        /// </summary>
        private void InitiallizeSelectObject()
        {
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObjectWithDirectComm;
            //section objectselection
            _selectObjectControl.Control.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            tableLayoutPanel1.Controls.Add(_selectObjectControl.Control, 1, 0);
            tableLayoutPanel1.SetColumnSpan(_selectObjectControl.Control, 2);
        }

        #endregion

        #region event handling
        /// <summary>
        /// Setting Text from code does not raise the text box's Validating event, so after a
        /// confirmed dialog the page saves and validates directly; a cancelled dialog changes
        /// nothing.
        /// </summary>
        private void _gatewayNameButton_Click(object sender, System.EventArgs e)
        {
            SelectGatewayForm selectGatewayDialog = new SelectGatewayForm();
            var dlgResult = selectGatewayDialog.ShowDialog();

            if (dlgResult == DialogResult.OK)
            {
                IGateway selectedGateway = selectGatewayDialog.SelectedGateway;
                if (selectedGateway != null)
                    _gatewayNameTextBox.Text = selectedGateway.Name;

                OnValidating_SaveAndValidate(this, new System.ComponentModel.CancelEventArgs());
            }
        }

        /// <summary>
        /// Layout is suspended while several controls change their Enabled state, so the page is
        /// laid out once on ResumeLayout.
        /// </summary>
        private void OnRadioButtons_CheckedChanged(object sender, System.EventArgs e)
        {
            this.SuspendLayout();
            RadioButtons_CheckedChanged();
            this.ResumeLayout();
        }

        /// <summary>
        /// Starts from a base state, with the mode fields off and device type and ID following
        /// their check boxes, then enables what the selected mode uses; for example, TargetName
        /// enables its text box and the instance number check box and combo, while TargetIpOrDns
        /// turns device type and ID off.
        /// </summary>
        private void RadioButtons_CheckedChanged()
        {
            _targetAddressTextBox.Enabled = false;
            _targetNameTextBox.Enabled = false;
            _instanceNumberCheckBox.Enabled = false;
            _instanceNumberComboBox.Enabled = false;
            _ipOrDnsTextBox.Enabled = false;
            _deviceTypeCheckBox.Enabled = true;
            _deviceTypeTextBox.Enabled = _deviceTypeCheckBox.Checked;
            _deviceIdCheckBox.Enabled = true;
            _deviceIdTextBox.Enabled = _deviceIdCheckBox.Checked;
            switch (SelectedCommunicationMode)
            {
                case CommunicationMode.TargetAddress:
                    _targetAddressTextBox.Enabled = true;
                    break;

                case CommunicationMode.TargetName:
                    _targetNameTextBox.Enabled = true;
                    _instanceNumberCheckBox.Enabled = true;
                    _instanceNumberComboBox.Enabled = true;
                    break;

                case CommunicationMode.LocalPlc:
                    _instanceNumberCheckBox.Enabled = true;
                    _instanceNumberComboBox.Enabled = true;
                    break;

                case CommunicationMode.TargetIpOrDns:
                    _ipOrDnsTextBox.Enabled = true;
                    _deviceTypeCheckBox.Enabled = false;
                    _deviceTypeTextBox.Enabled = false;
                    _deviceIdCheckBox.Enabled = false;
                    _deviceIdTextBox.Enabled = false;
                    break;
            }
        }

        private void _instanceNumberCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            _instanceNumberComboBox.Enabled = _instanceNumberCheckBox.Checked;
        }

        #endregion

        /// <summary>
        /// Writes the keys from the controls, first removing the four mode-specific keys so that
        /// only the selected mode's key remains, which is how Reload recognises the mode. Example:
        /// TargetName mode with text PLC_A and device ID unchecked stores DeviceName, GatewayName,
        /// LocalPlc false, CertificateHandling, an empty DeviceID, DeviceType according to its box
        /// and TargetName PLC_A, with no TargetAddress or TargetIpOrDns.
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("DeviceName", _selectObjectControl.ObjectPath);
            _dataAccess.UpdateString("GatewayName", _gatewayNameTextBox.Text);
            _dataAccess.UpdateBool("LocalPlc", _localPlcRadioButton.Checked);
            // Casts the selected item, so a CertificateHandling must be selected when Save runs;
            // the mode is stored as an int.
            _dataAccess.UpdateInt("CertificateHandling", (int)((CertificateHandling)_certificateHandlingComboBox.SelectedItem).Mode);
            // Unchecked optional fields are saved as empty strings rather than removed, and Reload
            // treats an empty value as unchecked.
            _dataAccess.UpdateString("DeviceID", _deviceIdCheckBox.Checked ? _deviceIdTextBox.Text : String.Empty);
            _dataAccess.UpdateString("DeviceType", _deviceTypeCheckBox.Checked ? _deviceTypeTextBox.Text : String.Empty);
            _dataAccess.Remove("TargetAddress");
            _dataAccess.Remove("TargetName");
            _dataAccess.Remove("TargetIpOrDns");
            _dataAccess.Remove("InstanceNumber");

            switch (SelectedCommunicationMode)
            {
                case CommunicationMode.TargetAddress:
                    _dataAccess.UpdateString("TargetAddress", _targetAddressTextBox.Text);
                    _dataAccess.Remove("TargetName");
                    break;

                case CommunicationMode.TargetName:
                    _dataAccess.UpdateString("TargetName", _targetNameTextBox.Text);
                    SaveOptionalPlcInstanceNumber();
                    break;

                case CommunicationMode.LocalPlc:
                    SaveOptionalPlcInstanceNumber();
                    break;
                
                case CommunicationMode.TargetIpOrDns:
                    _dataAccess.UpdateString("TargetIpOrDns", _ipOrDnsTextBox.Text);
                    break;
            }
        }
        
        /// <summary>
        /// Writes InstanceNumber only when its check box is checked, using the selected item's text
        /// or an empty string when nothing is selected; otherwise the key stays removed by Save.
        /// </summary>
        private void SaveOptionalPlcInstanceNumber()
        {
            if (_instanceNumberCheckBox.Checked)
            {
                if (_instanceNumberComboBox.SelectedItem != null)
                {
                    _dataAccess.UpdateString("InstanceNumber", _instanceNumberComboBox.SelectedItem.ToString());
                }
                else
                {
                    _dataAccess.UpdateString("InstanceNumber", "");
                }
            }
        }
        
        /// <summary>
        /// Will allways be true because this page will always overwrite the existing values 
        /// The enabled/disabled state of the fields is determined by the full profile configuration
        /// </summary>
        public bool CanSave
        {
            get { return true; }
        }

        /// <summary>
        /// Clears the error icons of the mapped controls, collects messages from the action, then
        /// marks a control for each configuration message according to its Name; returns true when
        /// there are no messages or when none of them is a configuration message with a mapped
        /// name.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            _selectObjectControl.SetError("");
            ClearErrorOnControl(_gatewayNameTextBox);
            ClearErrorOnControl(_localPlcRadioButton);
            ClearErrorOnControl(_instanceNumberComboBox);
            ClearErrorOnControl(_targetAddressTextBox);
            ClearErrorOnControl(_targetNameTextBox);
            ClearErrorOnControl(_ipOrDnsTextBox);
            ClearErrorOnControl(_deviceIdTextBox);
            ClearErrorOnControl(_deviceTypeTextBox);

            System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Messages.IMessage> messages;

            // An action that validates itself is asked directly; otherwise the static check in
            // TestActionSetCommunicationPath is run on the action.
            var validateableObject = _action as PELTELOR.ElreVia.TestManager.Validation.IValidateableObject;
            if (validateableObject != null)
            {
                validateableObject.Validate();
                messages = validateableObject.ValidationMessages;
            }
            else
            {
                messages = TestActionSetCommunicationPath.ValidateConfiguration(_action);
            }

            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            //error found
            foreach (var message in messages)
            {
                // Messages that are not configuration messages, or whose Name matches no case
                // below, leave no icon and do not fail validation. Example: messages for
                // TargetName and then DeviceID mark both boxes, and the TargetName text and box
                // become stMessage and failedControl.
                var configMsg = message as IConfigurationMessage;
                if (configMsg != null)
                    switch (configMsg.Name)
                    {
                        case "DeviceName":
                            SetErrorOnControl(_selectObjectControl.Control, ref failedControl, ref stMessage, configMsg);
                            break;

                        case "GatewayName":
                            SetErrorOnControl(_gatewayNameTextBox, ref failedControl, ref stMessage, configMsg);
                            break;

                        case "LocalPlc":
                            SetErrorOnControl(_localPlcRadioButton, ref failedControl, ref stMessage, configMsg);
                            break;

                        case "InstanceNumber":
                            SetErrorOnControl(_instanceNumberComboBox, ref failedControl, ref stMessage, configMsg);
                            break;

                        case "TargetAddress":
                            SetErrorOnControl(_targetAddressTextBox, ref failedControl, ref stMessage, configMsg);
                            break;

                        case "TargetName":
                            SetErrorOnControl(_targetNameTextBox, ref failedControl, ref stMessage, configMsg);
                            break;

                        case "TargetIpOrDns":
                            SetErrorOnControl(_ipOrDnsTextBox, ref failedControl, ref stMessage, configMsg);
                            break;

                        case "DeviceID":
                            SetErrorOnControl(_deviceIdTextBox, ref failedControl, ref stMessage, configMsg);
                            break;

                        case "DeviceType":
                            SetErrorOnControl(_deviceTypeTextBox, ref failedControl, ref stMessage, configMsg);
                            break;
                    }
            }

            return failedControl == null;
        }

        /// <summary>
        /// Each matching control gets its icon, but only the first call fills the out values,
        /// because later calls find firstFailedControl already set.
        /// </summary>
        private void SetErrorOnControl(Control currentControl, ref Control firstFailedControl, ref string stFirstErrorMessage, IConfigurationMessage configMsg)
        {
            _errorProvider.SetError(currentControl, configMsg.Text);
            if (firstFailedControl == null)
            {
                //use the first error
                stFirstErrorMessage = configMsg.Text;
                firstFailedControl = currentControl;
            }
        }

        /// <summary>
        /// An empty string removes the error icon from the control.
        /// </summary>
        private void ClearErrorOnControl(Control control)
        {
            _errorProvider.SetError(control, String.Empty);
        }

        /// <summary>
        /// Handler for the editors' Validating events; it never sets e.Cancel, so focus can leave a
        /// control that has errors, which then show only as icons.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            String message;
            Control failed;
            SaveAndValidate(out message, out failed);
        }

        private void _instanceNumberTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void _deviceIdCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            _deviceIdTextBox.Enabled = _deviceIdCheckBox.Checked;
        }

        private void _deviceTypeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _deviceTypeTextBox.Enabled = _deviceTypeCheckBox.Checked;
        }

        /// <summary>
        /// Disposes the designer container, and with it the components it owns, before the base
        /// control disposes itself and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated setup: creates the controls, applies texts and layout from the
        /// resources, fills the instance number combo with ten resource strings and hooks the
        /// CheckedChanged, Click and Validating handlers; the object picker is added later in
        /// InitiallizeSelectObject.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetCommunicationPathPage));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._deviceNameLabel = new Label();
            this._gatewayNameLabel = new Label();
            this._instanceNumberCheckBox = new CheckBox();
            this._targetAddressRadioButton = new RadioButton();
            this._targetNameRadioButton = new RadioButton();
            this._localPlcRadioButton = new RadioButton();
            this._instanceNumberComboBox = new ComboBox();
            this._instanceNumberTableLayoutPanel = new TableLayoutPanel();
            this._deviceIdTextBox = new TextBox();
            this._deviceIdCheckBox = new CheckBox();
            this._lblCertificateHandling = new Label();
            this._certificateHandlingComboBox = new ComboBox();
            this._deviceTypeTextBox = new TextBox();
            this._deviceTypeCheckBox = new CheckBox();
            this._gatewayNameButton = new Button();
            this._gatewayNameTextBox = new TextBox();
            this._targetAddressTextBox = new TextBox();
            this._targetNameTextBox = new TextBox();
            this._ipOrDnsRadioButton = new RadioButton();
            this._ipOrDnsTextBox = new TextBox();
            this._errorProvider = new ErrorProvider(this.components);
            this._toolTip = new ToolTip(this.components);
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this._instanceNumberTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._deviceNameLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._gatewayNameLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._instanceNumberCheckBox, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this._targetAddressRadioButton, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._targetNameRadioButton, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._localPlcRadioButton, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._instanceNumberComboBox, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this._instanceNumberTableLayoutPanel, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this._gatewayNameButton, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._gatewayNameTextBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._targetAddressTextBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._targetNameTextBox, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._ipOrDnsRadioButton, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this._ipOrDnsTextBox, 1, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _deviceNameLabel
            // 
            resources.ApplyResources(this._deviceNameLabel, "_deviceNameLabel");
            this._deviceNameLabel.Name = "_deviceNameLabel";
            // 
            // _gatewayNameLabel
            // 
            resources.ApplyResources(this._gatewayNameLabel, "_gatewayNameLabel");
            this._gatewayNameLabel.Name = "_gatewayNameLabel";
            // 
            // _instanceNumberCheckBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._instanceNumberCheckBox, 2);
            resources.ApplyResources(this._instanceNumberCheckBox, "_instanceNumberCheckBox");
            this._instanceNumberCheckBox.Name = "_instanceNumberCheckBox";
            this._instanceNumberCheckBox.UseVisualStyleBackColor = true;
            this._instanceNumberCheckBox.CheckedChanged += new System.EventHandler(this._instanceNumberCheckBox_CheckedChanged);
            this._instanceNumberCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _targetAddressRadioButton
            // 
            resources.ApplyResources(this._targetAddressRadioButton, "_targetAddressRadioButton");
            this._targetAddressRadioButton.Name = "_targetAddressRadioButton";
            this._targetAddressRadioButton.TabStop = true;
            this._targetAddressRadioButton.UseVisualStyleBackColor = true;
            this._targetAddressRadioButton.CheckedChanged += new System.EventHandler(this.OnRadioButtons_CheckedChanged);
            this._targetAddressRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _targetNameRadioButton
            // 
            resources.ApplyResources(this._targetNameRadioButton, "_targetNameRadioButton");
            this._targetNameRadioButton.Name = "_targetNameRadioButton";
            this._targetNameRadioButton.TabStop = true;
            this._targetNameRadioButton.UseVisualStyleBackColor = true;
            this._targetNameRadioButton.CheckedChanged += new System.EventHandler(this.OnRadioButtons_CheckedChanged);
            this._targetNameRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _localPlcRadioButton
            // 
            resources.ApplyResources(this._localPlcRadioButton, "_localPlcRadioButton");
            this._localPlcRadioButton.Name = "_localPlcRadioButton";
            this._localPlcRadioButton.TabStop = true;
            this._localPlcRadioButton.UseVisualStyleBackColor = true;
            this._localPlcRadioButton.CheckedChanged += new System.EventHandler(this.OnRadioButtons_CheckedChanged);
            this._localPlcRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _instanceNumberComboBox
            // 
            this._instanceNumberComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._instanceNumberComboBox, "_instanceNumberComboBox");
            this._instanceNumberComboBox.FormattingEnabled = true;
            this._instanceNumberComboBox.Items.AddRange(new object[] {
            resources.GetString("_instanceNumberComboBox.Items"),
            resources.GetString("_instanceNumberComboBox.Items1"),
            resources.GetString("_instanceNumberComboBox.Items2"),
            resources.GetString("_instanceNumberComboBox.Items3"),
            resources.GetString("_instanceNumberComboBox.Items4"),
            resources.GetString("_instanceNumberComboBox.Items5"),
            resources.GetString("_instanceNumberComboBox.Items6"),
            resources.GetString("_instanceNumberComboBox.Items7"),
            resources.GetString("_instanceNumberComboBox.Items8"),
            resources.GetString("_instanceNumberComboBox.Items9")});
            this._instanceNumberComboBox.Name = "_instanceNumberComboBox";
            this._instanceNumberComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _instanceNumberTableLayoutPanel
            // 
            resources.ApplyResources(this._instanceNumberTableLayoutPanel, "_instanceNumberTableLayoutPanel");
            this.tableLayoutPanel1.SetColumnSpan(this._instanceNumberTableLayoutPanel, 3);
            this._instanceNumberTableLayoutPanel.Controls.Add(this._deviceIdTextBox, 1, 2);
            this._instanceNumberTableLayoutPanel.Controls.Add(this._deviceIdCheckBox, 0, 2);
            this._instanceNumberTableLayoutPanel.Controls.Add(this._lblCertificateHandling, 0, 3);
            this._instanceNumberTableLayoutPanel.Controls.Add(this._certificateHandlingComboBox, 1, 3);
            this._instanceNumberTableLayoutPanel.Controls.Add(this._deviceTypeTextBox, 1, 1);
            this._instanceNumberTableLayoutPanel.Controls.Add(this._deviceTypeCheckBox, 0, 1);
            this._instanceNumberTableLayoutPanel.Name = "_instanceNumberTableLayoutPanel";
            this._instanceNumberTableLayoutPanel.Paint += new PaintEventHandler(this._instanceNumberTableLayoutPanel_Paint);
            // 
            // _deviceIdTextBox
            // 
            resources.ApplyResources(this._deviceIdTextBox, "_deviceIdTextBox");
            this._deviceIdTextBox.Name = "_deviceIdTextBox";
            this._deviceIdTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _deviceIdCheckBox
            // 
            resources.ApplyResources(this._deviceIdCheckBox, "_deviceIdCheckBox");
            this._deviceIdCheckBox.Name = "_deviceIdCheckBox";
            this._deviceIdCheckBox.UseVisualStyleBackColor = true;
            this._deviceIdCheckBox.CheckedChanged += new System.EventHandler(this._deviceIdCheckbox_CheckedChanged);
            // 
            // _lblCertificateHandling
            // 
            resources.ApplyResources(this._lblCertificateHandling, "_lblCertificateHandling");
            this._lblCertificateHandling.Name = "_lblCertificateHandling";
            // 
            // _certificateHandlingComboBox
            // 
            resources.ApplyResources(this._certificateHandlingComboBox, "_certificateHandlingComboBox");
            this._certificateHandlingComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._certificateHandlingComboBox.FormattingEnabled = true;
            this._certificateHandlingComboBox.Name = "_certificateHandlingComboBox";
            // 
            // _deviceTypeTextBox
            // 
            resources.ApplyResources(this._deviceTypeTextBox, "_deviceTypeTextBox");
            this._deviceTypeTextBox.Name = "_deviceTypeTextBox";
            this._deviceTypeTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _deviceTypeCheckBox
            // 
            resources.ApplyResources(this._deviceTypeCheckBox, "_deviceTypeCheckBox");
            this._deviceTypeCheckBox.Name = "_deviceTypeCheckBox";
            this._deviceTypeCheckBox.UseVisualStyleBackColor = true;
            this._deviceTypeCheckBox.CheckedChanged += new System.EventHandler(this._deviceTypeCheckBox_CheckedChanged);
            // 
            // _gatewayNameButton
            // 
            resources.ApplyResources(this._gatewayNameButton, "_gatewayNameButton");
            this._gatewayNameButton.Name = "_gatewayNameButton";
            this._gatewayNameButton.UseVisualStyleBackColor = true;
            this._gatewayNameButton.Click += new System.EventHandler(this._gatewayNameButton_Click);
            // 
            // _gatewayNameTextBox
            // 
            resources.ApplyResources(this._gatewayNameTextBox, "_gatewayNameTextBox");
            this._gatewayNameTextBox.Name = "_gatewayNameTextBox";
            this._gatewayNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _targetAddressTextBox
            // 
            resources.ApplyResources(this._targetAddressTextBox, "_targetAddressTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this._targetAddressTextBox, 2);
            this._targetAddressTextBox.Name = "_targetAddressTextBox";
            this._targetAddressTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _targetNameTextBox
            // 
            resources.ApplyResources(this._targetNameTextBox, "_targetNameTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this._targetNameTextBox, 2);
            this._targetNameTextBox.Name = "_targetNameTextBox";
            this._targetNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _ipOrDnsRadioButton
            // 
            resources.ApplyResources(this._ipOrDnsRadioButton, "_ipOrDnsRadioButton");
            this._ipOrDnsRadioButton.Name = "_ipOrDnsRadioButton";
            this._ipOrDnsRadioButton.TabStop = true;
            this._ipOrDnsRadioButton.UseVisualStyleBackColor = true;
            // 
            // _ipOrDnsTextBox
            // 
            resources.ApplyResources(this._ipOrDnsTextBox, "_ipOrDnsTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this._ipOrDnsTextBox, 2);
            this._ipOrDnsTextBox.Name = "_ipOrDnsTextBox";
            this._ipOrDnsTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // SetCommunicationPathPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SetCommunicationPathPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._instanceNumberTableLayoutPanel.ResumeLayout(false);
            this._instanceNumberTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
