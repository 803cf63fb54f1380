/*
 * Two WinForms configuration pages for test actions. The first edits a device path and a device
 * identification (ID, type, version or newest, module ID); the second edits a parameter selection
 * plus a value. Each page reads its fields from the action's data store in Reload, writes them
 * back in Save, and validates by asking the action for messages, then maps each message's Name to
 * a control's error icon and reports the first failing control. Field Validating events call
 * SaveAndValidate, so each edit is stored at once. On the device page, validation also refreshes
 * an info panel with a matching device description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	/// <summary>
	/// The data store keys are DevicePath, DeviceID, DeviceType, NewestVersion, Version and
	/// ModuleID; Save writes them and Reload reads them back.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_updatedevice.htm")]
	public class UpdateDevicePage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		/// <summary>
		/// Guards UpdateDeviceInfo against re-entry while a lookup runs; it is cleared after the
		/// lookup even when the lookup throws, because the catch swallows the exception.
		/// </summary>
		private bool _isUpdating;
		private readonly ISelectObjectControl _selectObjectControl;

		/// <summary>
		/// Builds only the designer controls; the action, data store and selector stay null, so
		/// Reload, Save and validation need the other constructor.
		/// </summary>
		public UpdateDevicePage()
		{
			InitializeComponent();
		}

		public UpdateDevicePage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);

			// The object selector is created outside the designer code, so InitiallizeSelectObject
			// places it in the layout and its Validating event is hooked separately below.
			_selectObjectControl = APEnvironment.CreateSelectObjectControl();
			InitiallizeSelectObject();

			// Negative padding draws each error icon over the right edge of its text box instead
			// of beside it.
			_errorProvider.SetIconPadding(_deviceTypeTextBox, -20);
			_errorProvider.SetIconPadding(_deviceIdTextBox, -20);
			_errorProvider.SetIconPadding(_moduleIdTextBox, -20);
			_errorProvider.SetIconPadding(_deviceVersionTextBox, -20);
			_selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
		}

		#region ITestCaseConfiguratorPage2 Members

		public string PageName
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Missing keys read as empty strings or false. An action with no configuration entries is
		/// saved once, so the store holds the keys before validation. Errors are shown, but the
		/// validation result is discarded.
		/// </summary>
		public void Reload()
		{
			_selectObjectControl.ObjectPath = _dataAccess.ReadString("DevicePath", string.Empty);
			_deviceIdTextBox.Text = _dataAccess.ReadString("DeviceID", string.Empty);
			_deviceTypeTextBox.Text = _dataAccess.ReadString("DeviceType", string.Empty);
			_deviceVersionNewestCheckBox.Checked = _dataAccess.ReadBool("NewestVersion", false);
			_deviceVersionTextBox.Text = _dataAccess.ReadString("Version", string.Empty);
			_moduleIdTextBox.Text = _dataAccess.ReadString("ModuleID", string.Empty);

			if (_action.Configuration.Count == 0)
			{
				Save();
			}

			string stMessage;
			Control dummyControl;
			Validate(out stMessage, out dummyControl);
		}

		/// <summary>
		/// Saves first, so the action validates the values just entered; returns true unless a
		/// message names one of this page's fields.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			Save();
			return Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>
		/// CanExecuteStandardCommand reports false for every command, so this is never expected to
		/// run.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}

		#endregion

		private void InitiallizeSelectObject()
		{
			// Only device objects can be picked in the selector.
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
			_selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;

			// Row 0 holds the path label in column 0; the selector fills columns 1 and 2 beside
			// it.
			_mainTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
			_mainTableLayoutPanel.SetColumnSpan(_selectObjectControl.Control, 2);
		}

		/// <summary>
		/// Looks up a device description from the typed type, ID, module ID and version, passing a
		/// null version when newest is checked, and shows the result in the info panel.
		/// </summary>
		private void UpdateDeviceInfo()
		{
			if (_isUpdating)
			{
				return;
			}

			int deviceType;
			// A type text that neither parses as an integer nor contains any character of
			// Utilities.BRACKETS clears the panel. For example, "4096" gives deviceType 4096,
			// while a text that only passes the bracket test leaves deviceType at 0 from the
			// failed TryParse.
			if (!int.TryParse(_deviceTypeTextBox.Text, out deviceType) &&
				_deviceTypeTextBox.Text.IndexOfAny(Utilities.BRACKETS) == -1)
			{
				_deviceInfoControl.ChangeDeviceType(null);
				return;
			}

			_isUpdating = true;

			try
			{
				bool moduleIdUsed, matchedVersionFound, multipleVersionsFound, multipleDescriptionsFound;
				IDeviceDescription deviceDescription = Utilities.FindDeviceDescription(deviceType,
					_deviceIdTextBox.Text, _moduleIdTextBox.Text,
					_deviceVersionNewestCheckBox.Checked ? null : _deviceVersionTextBox.Text, out moduleIdUsed,
					out matchedVersionFound, out multipleVersionsFound, out multipleDescriptionsFound);
				// With newest checked, the version box shows the version that was found; Save does
				// not store it, because Version is written only while newest is unchecked.
				if (deviceDescription != null && _deviceVersionNewestCheckBox.Checked)
				{
					_deviceVersionTextBox.Text = deviceDescription.DeviceIdentification.Version;
				}

				_deviceInfoControl.ChangeDeviceType(deviceDescription);
			}
			catch
			{
				//nothing. to avoid that exceptions occur while each keypress
			}

			_isUpdating = false;
		}

		/// <summary>
		/// Saves and validates right away so the stored NewestVersion flag follows the check box.
		/// </summary>
		private void _deviceVersionNewestCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_deviceVersionTextBox.Enabled = !_deviceVersionNewestCheckBox.Checked;

			//validate auto
			OnValidating_SaveAndValidate(this, new CancelEventArgs());
		}

		/// <summary>
		/// Opens the device picker. On OK with a selection it copies the chosen identification into
		/// the fields, unchecks newest, then saves and validates. Any exception is swallowed, so a
		/// failure ends the click silently.
		/// </summary>
		private void _deviceIdButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Consider the possibility that this device is a connector with multiple interfaces, or has child connectors.
				IDeviceIdentification context = null;
				string[] filter = null;
				IMetaObject device = TestActionBase.GetMetaFromPath(_selectObjectControl.ObjectPath);
				IDeviceObject deviceObject = null;
				if (device.Object is IDeviceObject)
				{
					deviceObject = (IDeviceObject)device.Object;
				}
				// For a selected object that has a parent, the picker is filtered to the interface
				// of the child connector that FindChildConnector returns for the parent's GUID. It
				// also gets the identification of the device above as context.
				if (device.ParentObjectGuid != Guid.Empty)
				{
					// device is a connector with parent
					IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(device.ProjectHandle, device.ParentObjectGuid);
					IConnector connector = null;
					if (deviceObject != null)
					{
						connector = Utilities.FindChildConnector(deviceObject, device.ParentObjectGuid);
					}
					if (connector != null)
					{
						filter = new string[] { connector.Interface };
						// The parent is either a connector, whose device supplies the context, or
						// a device itself.
						if (parent.Object is IConnector)
						{
							IDeviceObject deviceBelow = ((IConnector)parent.Object).GetDeviceObject();
							if (deviceBelow != null)
							{
								context = deviceBelow.DeviceIdentification;
							}
						}
						else if (parent.Object is IDeviceObject)
						{
							context = ((IDeviceObject)parent.Object).DeviceIdentification;
						}
					}
				}
				SelectDeviceForm dlg = new SelectDeviceForm();
				dlg.Filter = filter;
				dlg.Context = context;
				dlg.ShowDialog(this);
				if (dlg.DialogResult == DialogResult.OK && dlg.SelectedDevice != null)
				{
					IDeviceIdentification id = dlg.SelectedDevice.DeviceIdentification;
					_deviceIdTextBox.Text = id.Id;
					_deviceTypeTextBox.Text = id.Type.ToString();
					_deviceVersionNewestCheckBox.Checked = false;
					_deviceVersionTextBox.Text = id.Version;
					// Non-module identifications clear the module ID, so Save removes the ModuleID
					// key.
					if (id is IModuleIdentification)
					{
						var moduleId = ((IModuleIdentification)id).ModuleId;
						_moduleIdTextBox.Text = moduleId;
					}
					else
					{
						_moduleIdTextBox.Text = String.Empty;
					}
					OnValidating_SaveAndValidate(this, new CancelEventArgs());
				}
			}
			catch
			{
			}
		}

		#region ISavableView Members

		/// <summary>
		/// While newest is checked, Version is left untouched, so the last explicit version
		/// survives; an empty module ID removes the key instead of storing an empty string.
		/// </summary>
		public void Save()
		{
			_dataAccess.UpdateString("DevicePath", _selectObjectControl.ObjectPath);
			_dataAccess.UpdateString("DeviceID", _deviceIdTextBox.Text);
			_dataAccess.UpdateString("DeviceType", _deviceTypeTextBox.Text);
			_dataAccess.UpdateBool("NewestVersion", _deviceVersionNewestCheckBox.Checked);
			if (!_deviceVersionNewestCheckBox.Checked)
			{
				_dataAccess.UpdateString("Version", _deviceVersionTextBox.Text);
			}
			if (!string.IsNullOrEmpty(_moduleIdTextBox.Text))
			{
				_dataAccess.UpdateString("ModuleID", _moduleIdTextBox.Text);
			}
			else
			{
				_dataAccess.Remove("ModuleID");
			}
		}

		public bool CanSave
		{
			get { return true; }
		}

		#endregion ISavableView Members

		#region Validation

		/// <summary>
		/// Clears all error icons and gets the messages from the action: its own Validate when it
		/// implements IValidateableObject, otherwise TestActionUpdateDevice.ValidateConfiguration.
		/// It then marks each control named by a message. Messages with other names, or that are
		/// not configuration messages, do not affect the result.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			_selectObjectControl.SetError("");
			_errorProvider.SetError(_deviceIdTextBox, "");
			_errorProvider.SetError(_deviceTypeTextBox, "");
			_errorProvider.SetError(_deviceVersionNewestCheckBox, "");
			_errorProvider.SetError(_deviceVersionTextBox, "");
			_errorProvider.SetError(_moduleIdTextBox, "");

			ICollection<IMessage> messages;
			IValidateableObject vao = _action as IValidateableObject;
			if (vao != null)
			{
				vao.Validate();
				messages = vao.ValidationMessages;
			}
			else
			{
				messages = TestActionUpdateDevice.ValidateConfiguration(_action);
			}

			if (messages == null || messages.Count == 0)
			{
				UpdateDeviceInfo();
				return true;
			}

			foreach (IMessage message in messages)
			{
				IConfigurationMessage cm = message as IConfigurationMessage;
				if (cm != null)
				{
					switch (cm.Name)
					{
						case "DevicePath":
							// Only the first matching message fills the out parameters; later ones
							// only set their own icons.
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _selectObjectControl.Control;
							}
							_selectObjectControl.SetError(cm.Text);
							break;
						case "DeviceID":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _deviceIdTextBox;
							}
							_errorProvider.SetError(_deviceIdTextBox, cm.Text);
							break;
						case "DeviceType":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _deviceTypeTextBox;
							}
							_errorProvider.SetError(_deviceTypeTextBox, cm.Text);
							break;
						case "NewestVersion":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _deviceVersionNewestCheckBox;
							}
							_errorProvider.SetError(_deviceVersionNewestCheckBox, cm.Text);
							break;
						case "Version":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _deviceVersionTextBox;
							}
							_errorProvider.SetError(_deviceVersionTextBox, cm.Text);
							break;
						case "ModuleID":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _moduleIdTextBox;
							}
							_errorProvider.SetError(_moduleIdTextBox, cm.Text);
							break;

					}
				}
			}

			// Reached only when there is at least one message. With none, the method refreshes the
			// info panel and returns above.
			UpdateDeviceInfo();
			return failedControl == null;
		}

		#endregion Validation

		#region Event Handler

		/// <summary>
		/// Never sets e.Cancel, so focus can leave a field even when validation fails.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}

		#endregion Event Handler

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private TableLayoutPanel _mainTableLayoutPanel;
		private DeviceInfoControl _deviceInfoControl;
		private ErrorProvider _errorProvider;
		private Label _devicePathLabel;
		private Label _deviceIdLabel;
		private Label _deviceTypeLabel;
		private Label _deviceVersionLabel;
		private Label _moduleIdLabel;
		private TextBox _deviceIdTextBox;
		private Button _deviceIdButton;
		private TextBox _deviceTypeTextBox;
		private FlowLayoutPanel flowLayoutPanel1;
		private TextBox _deviceVersionTextBox;
		private CheckBox _deviceVersionNewestCheckBox;
		private TextBox _moduleIdTextBox;
		private ToolTip _toolTip;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout rows: 0 path (selector added in the constructor), 1 device ID with the picker
		/// button, 2 type, 3 version box and newest check box, 4 module ID.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UpdateDevicePage));
			this._mainTableLayoutPanel = new TableLayoutPanel();
			this._devicePathLabel = new Label();
			this._deviceIdLabel = new Label();
			this._deviceTypeLabel = new Label();
			this._deviceVersionLabel = new Label();
			this._moduleIdLabel = new Label();
			this._deviceIdTextBox = new TextBox();
			this._deviceIdButton = new Button();
			this._deviceTypeTextBox = new TextBox();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this._deviceVersionTextBox = new TextBox();
			this._deviceVersionNewestCheckBox = new CheckBox();
			this._moduleIdTextBox = new TextBox();
			this._deviceInfoControl = new DeviceInfoControl();
			this._errorProvider = new ErrorProvider(this.components);
			this._toolTip = new ToolTip(this.components);
			this._mainTableLayoutPanel.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			((ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _mainTableLayoutPanel
			// 
			resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
			this._mainTableLayoutPanel.Controls.Add(this._devicePathLabel, 0, 0);
			this._mainTableLayoutPanel.Controls.Add(this._deviceIdLabel, 0, 1);
			this._mainTableLayoutPanel.Controls.Add(this._deviceTypeLabel, 0, 2);
			this._mainTableLayoutPanel.Controls.Add(this._deviceVersionLabel, 0, 3);
			this._mainTableLayoutPanel.Controls.Add(this._moduleIdLabel, 0, 4);
			this._mainTableLayoutPanel.Controls.Add(this._deviceIdTextBox, 1, 1);
			this._mainTableLayoutPanel.Controls.Add(this._deviceIdButton, 2, 1);
			this._mainTableLayoutPanel.Controls.Add(this._deviceTypeTextBox, 1, 2);
			this._mainTableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 1, 3);
			this._mainTableLayoutPanel.Controls.Add(this._moduleIdTextBox, 1, 4);
			this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
			// 
			// _devicePathLabel
			// 
			resources.ApplyResources(this._devicePathLabel, "_devicePathLabel");
			this._devicePathLabel.Name = "_devicePathLabel";
			// 
			// _deviceIdLabel
			// 
			resources.ApplyResources(this._deviceIdLabel, "_deviceIdLabel");
			this._deviceIdLabel.Name = "_deviceIdLabel";
			// 
			// _deviceTypeLabel
			// 
			resources.ApplyResources(this._deviceTypeLabel, "_deviceTypeLabel");
			this._deviceTypeLabel.Name = "_deviceTypeLabel";
			// 
			// _deviceVersionLabel
			// 
			resources.ApplyResources(this._deviceVersionLabel, "_deviceVersionLabel");
			this._deviceVersionLabel.Name = "_deviceVersionLabel";
			// 
			// _moduleIdLabel
			// 
			resources.ApplyResources(this._moduleIdLabel, "_moduleIdLabel");
			this._moduleIdLabel.Name = "_moduleIdLabel";
			// 
			// _deviceIdTextBox
			// 
			resources.ApplyResources(this._deviceIdTextBox, "_deviceIdTextBox");
			this._deviceIdTextBox.Name = "_deviceIdTextBox";
			this._deviceIdTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _deviceIdButton
			// 
			resources.ApplyResources(this._deviceIdButton, "_deviceIdButton");
			this._deviceIdButton.Name = "_deviceIdButton";
			this._deviceIdButton.UseVisualStyleBackColor = true;
			this._deviceIdButton.Click += new EventHandler(this._deviceIdButton_Click);
			// 
			// _deviceTypeTextBox
			// 
			resources.ApplyResources(this._deviceTypeTextBox, "_deviceTypeTextBox");
			this._deviceTypeTextBox.Name = "_deviceTypeTextBox";
			this._deviceTypeTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this._deviceVersionTextBox);
			this.flowLayoutPanel1.Controls.Add(this._deviceVersionNewestCheckBox);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// _deviceVersionTextBox
			// 
			resources.ApplyResources(this._deviceVersionTextBox, "_deviceVersionTextBox");
			this._deviceVersionTextBox.Name = "_deviceVersionTextBox";
			this._deviceVersionTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _deviceVersionNewestCheckBox
			// 
			resources.ApplyResources(this._deviceVersionNewestCheckBox, "_deviceVersionNewestCheckBox");
			this._deviceVersionNewestCheckBox.Name = "_deviceVersionNewestCheckBox";
			this._deviceVersionNewestCheckBox.UseVisualStyleBackColor = true;
			this._deviceVersionNewestCheckBox.CheckedChanged += new EventHandler(this._deviceVersionNewestCheckBox_CheckedChanged);
			// 
			// _moduleIdTextBox
			// 
			resources.ApplyResources(this._moduleIdTextBox, "_moduleIdTextBox");
			this._moduleIdTextBox.Name = "_moduleIdTextBox";
			this._moduleIdTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _deviceInfoControl
			// 
			resources.ApplyResources(this._deviceInfoControl, "_deviceInfoControl");
			this._deviceInfoControl.Name = "_deviceInfoControl";
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// UpdateDevicePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._deviceInfoControl);
			this.Controls.Add(this._mainTableLayoutPanel);
			this.Name = "UpdateDevicePage";
			this._mainTableLayoutPanel.ResumeLayout(false);
			this._mainTableLayoutPanel.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			((ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}

	/// <summary>
	/// Parameter keys are stored through DeviceParameterControl; this page itself stores only the
	/// Value key.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_f_test_driver_devices.htm")]
	public class UpdateDeviceParameterPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		private DeviceParameterControl _deviceParameter;

		/// <summary>
		/// Both controls are docked top. The parameter control is added after the group box, so it
		/// is docked first and sits above the value group box.
		/// </summary>
		public UpdateDeviceParameterPage()
		{
			InitializeComponent();
			_deviceParameter = new DeviceParameterControl();
			SuspendLayout();
			this.Controls.Add(_deviceParameter);
			_deviceParameter.AutoSize = true;
			_deviceParameter.Dock = DockStyle.Top;
			_updateParameterGroupBox.Dock = DockStyle.Top;
			ResumeLayout();
		}

		public UpdateDeviceParameterPage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);
			_errorProvider.SetIconPadding(_valueTextBox, -20);
		}

		#region ITestCaseConfiguratorPage2 Members

		public string PageName
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// The parameter control loads its own keys before Value is read; a new action is then
		/// saved once, as on the device page.
		/// </summary>
		public void Reload()
		{
			_deviceParameter.Reload(_dataAccess);
			_valueTextBox.Text = _dataAccess.ReadString("Value", string.Empty);

			if (_action.Configuration.Count == 0)
			{
				Save();
			}

			string stMessage;
			Control dummyControl;
			Validate(out stMessage, out dummyControl);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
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

		#region ISavableView Members

		/// <summary>
		/// An empty value removes the Value key instead of storing an empty string.
		/// </summary>
		public void Save()
		{
			_deviceParameter.Save(_dataAccess);
			if (!string.IsNullOrEmpty(_valueTextBox.Text))
			{
				_dataAccess.UpdateString("Value", _valueTextBox.Text);
			}
			else
			{
				_dataAccess.Remove("Value");
			}
		}

		public bool CanSave
		{
			get { return true; }
		}

		#endregion ISavableView Members

		#region Validation

		/// <summary>
		/// When the action cannot validate itself, the command verb picks the validator:
		/// UpdateOfflineDeviceParameter uses the offline check, and any other verb uses the online
		/// one. The parameter control sees the messages first, so its controls take the
		/// first-failure slot before the value box.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			_errorProvider.SetError(_valueTextBox, "");

			ICollection<IMessage> messages;
			IValidateableObject vao = _action as IValidateableObject;
			if (vao != null)
			{
				vao.Validate();
				messages = vao.ValidationMessages;
			}
			else if (_action.Command.Verb == "UpdateOfflineDeviceParameter")
			{
				messages = TestActionUpdateOfflineDeviceParameter.ValidateConfiguration(_action);
			}
			else
			{
				messages = TestActionUpdateOnlineDeviceParameter.ValidateConfiguration(_action);
			}

			_deviceParameter.Validate(messages, ref stMessage, ref failedControl);

			// With no messages this returns true without looking at failedControl.
			if (messages == null || messages.Count == 0)
			{
				return true;
			}

			foreach (IMessage message in messages)
			{
				IConfigurationMessage cm = message as IConfigurationMessage;
				if (cm != null)
				{
					switch (cm.Name)
					{
						case "Value":
							if (failedControl == null)
							{
								stMessage = cm.Text;
								failedControl = _valueTextBox;
							}
							_errorProvider.SetError(_valueTextBox, cm.Text);
							break;
					}
				}
			}

			// failedControl is shared with the parameter control, so a failure it flagged also
			// makes the result false.
			return failedControl == null;
		}

		#endregion Validation

		#region Event Handler

		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}

		#endregion Event Handler

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private GroupBox _updateParameterGroupBox;
		private TableLayoutPanel tableLayoutPanel1;
		private Label _valueLabel;
		private TextBox _valueTextBox;
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Only the value text box is wired to SaveAndValidate here; the parameter control is added
		/// in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UpdateDeviceParameterPage));
			this._updateParameterGroupBox = new GroupBox();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this._valueLabel = new Label();
			this._valueTextBox = new TextBox();
			this._errorProvider = new ErrorProvider(this.components);
			this._toolTip = new ToolTip(this.components);
			this._updateParameterGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _updateParameterGroupBox
			// 
			resources.ApplyResources(this._updateParameterGroupBox, "_updateParameterGroupBox");
			this._updateParameterGroupBox.Controls.Add(this.tableLayoutPanel1);
			this._updateParameterGroupBox.Name = "_updateParameterGroupBox";
			this._updateParameterGroupBox.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._valueLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._valueTextBox, 1, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _valueLabel
			// 
			resources.ApplyResources(this._valueLabel, "_valueLabel");
			this._valueLabel.Name = "_valueLabel";
			// 
			// _valueTextBox
			// 
			resources.ApplyResources(this._valueTextBox, "_valueTextBox");
			this._valueTextBox.Name = "_valueTextBox";
			this._valueTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// UpdateDeviceParameterPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._updateParameterGroupBox);
			this.Name = "UpdateDeviceParameterPage";
			this._updateParameterGroupBox.ResumeLayout(false);
			this._updateParameterGroupBox.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
