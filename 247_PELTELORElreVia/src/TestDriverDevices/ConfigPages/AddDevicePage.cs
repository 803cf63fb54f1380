/*
 * Provides the settings page for a test action that adds a device. Reload copies the stored keys
 * (DeviceName, DeviceParent, AddDeviceMode, InsertPos or PlugPos, DeviceID, DeviceType, Version,
 * NewestVersion, ModuleID) from _dataAccess into the controls. Save writes them back. Validate
 * marks each control named by a validation message. Every editor's Validating event runs
 * SaveAndValidate, so each edit is stored as soon as focus leaves the field. The device ID button
 * opens SelectDeviceForm, narrowed by the interface filter and context that
 * GetDeviceContextAndFilter derives from the parent path and the chosen mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages {
  /// <summary>
  /// Page for an add-device test action. It implements both configurator page interfaces, reports
  /// CanSave as true and supports no standard commands.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_adddevice.htm")]
  public class AddDevicePage : UserControl, ITestCaseConfiguratorPage2, ITestCaseConfiguratorPage {
    /// <summary>
    /// Action being configured; Reload checks whether its configuration is empty, and Validate asks
    /// it, or TestActionAddDevice, for messages.
    /// </summary>
    private readonly ITestAction _action;
    /// <summary>
    /// Keyed store built from the action; every read in Reload and write in Save goes through it.
    /// </summary>
    private readonly ITestDataAccess _dataAccess;
    /// <summary>
    /// Created at runtime rather than by the designer, then placed into the table by
    /// InitiallizeSelectObjects. Its path is the base that the insert-at path is resolved against.
    /// </summary>
    private readonly ISelectObjectControl _parentObjectControl;
    private readonly ISelectObjectControl _insertAtObjectControl;
    /// <summary>
    /// Set while UpdateDeviceInfo runs a device-description lookup, so a nested call returns at
    /// once.
    /// </summary>
    private bool _isUpdating;
    private IContainer components;
    private TableLayoutPanel _mainTableLayoutPanel;
    private Label _deviceNameLabel;
    private Label _parentLabel;
    private TextBox _deviceNameTextBox;
    private RadioButton _addRadioButton;
    private RadioButton _insertAtRadioButton;
    private RadioButton _pluginPosRadioButton;
    private TextBox _pluginPosTextBox;
    private Label _deviceIdLabel;
    private Label _deviceTypeLabel;
    private Label _deviceVersionLabel;
    private Label _moduleIdLabel;
    private TableLayoutPanel _deviceIdLableLayoutPanel;
    private TextBox _deviceTypeTextBox;
    private TextBox _moduleIdTextBox;
    private FlowLayoutPanel flowLayoutPanel1;
    private TextBox _deviceVersionTextBox;
    private CheckBox _deviceVersionNewestCheckBox;
    private TextBox _deviceIdTextBox;
    private Button _deviceIdButton;
    private ErrorProvider _errorProvider;
    private ToolTip _toolTip;
    private DeviceInfoControl _deviceInfoControl;

    /// <summary>
    /// Builds only the designer controls. The action, data access and select controls stay unset;
    /// only the action constructor wires them.
    /// </summary>
    public AddDevicePage() {
      this.InitializeComponent();
    }

    public AddDevicePage(ITestAction action) : this() {
      this._action = action;
      // Order matters: the data access needs the action, and both select controls must exist
      // before InitiallizeSelectObjects adds them to the layout.
      this._dataAccess = Helpers.CreateTestDataAccess(this._action);
      this._parentObjectControl = APEnvironment.CreateSelectObjectControl();
      this._insertAtObjectControl = APEnvironment.CreateSelectObjectControl();
      this.InitiallizeSelectObjects();
      // A negative padding draws the error icon 20 pixels inside the right edge of the text box
      // instead of beside it.
      this._errorProvider.SetIconPadding((Control) this._deviceNameTextBox, -20);
      this._errorProvider.SetIconPadding((Control) this._pluginPosTextBox, -20);
      this._errorProvider.SetIconPadding((Control) this._deviceTypeTextBox, -20);
      this._errorProvider.SetIconPadding((Control) this._deviceIdTextBox, -20);
      this._errorProvider.SetIconPadding((Control) this._moduleIdTextBox, -20);
      this._errorProvider.SetIconPadding((Control) this._deviceVersionTextBox, -20);
      // These controls are not created by the designer, so their save-on-leave hooks are attached
      // here, matching the boxes wired in InitializeComponent.
      this._parentObjectControl.Control.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      this._insertAtObjectControl.Control.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
    }

    public string PageName {
      get {
        return (string) null;
      }
    }

    public Control Control {
      get {
        return (Control) this;
      }
    }

    /// <summary>
    /// Loads every stored key with a default; a missing mode becomes "add". Setting Mode also
    /// refreshes which position editors are enabled.
    /// </summary>
    public void Reload() {
      this._deviceNameTextBox.Text = this._dataAccess.ReadString("DeviceName", string.Empty);
      this._parentObjectControl.ObjectPath = this._dataAccess.ReadString("DeviceParent", string.Empty);
      this._insertAtObjectControl.ObjectPath = this._dataAccess.ReadString("InsertPos", string.Empty);
      this._pluginPosTextBox.Text = this._dataAccess.ReadString("PlugPos", string.Empty);
      this.Mode = this._dataAccess.ReadString("AddDeviceMode", "add");
      this._deviceIdTextBox.Text = this._dataAccess.ReadString("DeviceID", string.Empty);
      this._deviceTypeTextBox.Text = this._dataAccess.ReadString("DeviceType", string.Empty);
      this._moduleIdTextBox.Text = this._dataAccess.ReadString("ModuleID", string.Empty);
      this._deviceVersionTextBox.Text = this._dataAccess.ReadString("Version", string.Empty);
      this._deviceVersionNewestCheckBox.Checked = this._dataAccess.ReadBool("NewestVersion", false);
      // For a fresh action with no entries, Save stores the current control values, so every key
      // exists before validation, for example AddDeviceMode as "add".
      if (this._action.Configuration.Count == 0)
        this.Save();
      string stMessage;
      Control failedControl;
      // The result is discarded; the call only sets error icons and refreshes the device info
      // panel.
      this.Validate(out stMessage, out failedControl);
    }

    /// <summary>
    /// Saves before validating, so the stored configuration always holds the current values, even
    /// invalid ones. Returns false when a message maps to a control.
    /// </summary>
    public bool SaveAndValidate(out string stMessage, out Control failedControl) {
      stMessage = (string) null;
      failedControl = (Control) null;
      this.Save();
      return this.Validate(out stMessage, out failedControl);
    }

    public bool CanExecuteStandardCommand(Guid commandGuid) {
      return false;
    }

    /// <summary>
    /// CanExecuteStandardCommand always returns false, so this is not expected to be reached.
    /// </summary>
    public void ExecuteStandardCommand(Guid commandGuid) {
      throw new InvalidOperationException(Strings.Error_NotSupported);
    }

    /// <summary>
    /// The parent picker accepts only device objects and sits in column 1, row 1, spanning two
    /// columns. The insert-at picker sits in row 4 beside its radio button and only accepts
    /// children of the selected parent.
    /// </summary>
    private void InitiallizeSelectObjects() {
      this._parentObjectControl.AllowedObjectCallback = new AllowedObjectDelegate(ObjectValidators.IsDeviceObject);
      this._parentObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      this._mainTableLayoutPanel.Controls.Add(this._parentObjectControl.Control, 1, 1);
      this._mainTableLayoutPanel.SetColumnSpan(this._parentObjectControl.Control, 2);
      this._insertAtObjectControl.AllowedObjectCallback = new AllowedObjectDelegate(this.IsDeviceObjectAndChildOf);
      // NameOnly is set only when the control supports it; GetDeviceContextAndFilter later joins
      // this path to the parent path with a dot.
      if (this._insertAtObjectControl is ISelectObjectControl2)
        ((ISelectObjectControl2) this._insertAtObjectControl).NameOnly = true;
      this._insertAtObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      this._mainTableLayoutPanel.Controls.Add(this._insertAtObjectControl.Control, 1, 4);
      this._mainTableLayoutPanel.SetColumnSpan(this._insertAtObjectControl.Control, 2);
    }

    /// <summary>
    /// Maps the radio buttons to the stored mode strings. The getter falls through to "plugPos"
    /// when neither add nor insertAt is checked. An unknown value in the setter leaves the buttons
    /// as they are but still refreshes the enabled states.
    /// </summary>
    private string Mode {
      get {
        if (this._addRadioButton.Checked)
          return "add";
        if (this._insertAtRadioButton.Checked)
          return "insertAt";
        return "plugPos";
      }
      set {
        switch (value) {
          case "add":
            this._addRadioButton.Checked = true;
            break;
          case "insertAt":
            this._insertAtRadioButton.Checked = true;
            break;
          case "plugPos":
            this._pluginPosRadioButton.Checked = true;
            break;
        }
        this.UpdateModeState();
      }
    }

    /// <summary>
    /// Enables the insert-at picker only in insertAt mode and the plug position box only in plugPos
    /// mode.
    /// </summary>
    private void UpdateModeState() {
      this._insertAtObjectControl.Control.Enabled = this._insertAtRadioButton.Checked;
      this._pluginPosTextBox.Enabled = this._pluginPosRadioButton.Checked;
    }

    /// <summary>
    /// Refreshes the device info panel from the type, ID, module ID and version boxes. Type "4096"
    /// parses and is looked up. "abc" holds no bracket character, so the panel is cleared. Text
    /// that fails to parse but contains a bracket character is still looked up, with type 0.
    /// </summary>
    private void UpdateDeviceInfo() {
      if (this._isUpdating)
        return;
      int result;
      if (!int.TryParse(this._deviceTypeTextBox.Text, out result) && this._deviceTypeTextBox.Text.IndexOfAny(Utilities.BRACKETS) == -1) {
        this._deviceInfoControl.ChangeDeviceType((IDeviceDescription) null);
      } else {
        this._isUpdating = true;
        try {
          bool ignored1;
          bool ignored2;
          bool ignored3;
          bool ignored4;
          // When Newest is checked, the version argument is null and the box's own text is not
          // used; the four out flags are ignored.
          IDeviceDescription deviceDescription = Utilities.FindDeviceDescription(result, this._deviceIdTextBox.Text, this._moduleIdTextBox.Text, this._deviceVersionNewestCheckBox.Checked ? (string) null : this._deviceVersionTextBox.Text, out ignored1, out ignored2, out ignored3, out ignored4);
          // With Newest checked, the version box shows the version of the description that was
          // found.
          if (deviceDescription != null && this._deviceVersionNewestCheckBox.Checked)
            this._deviceVersionTextBox.Text = deviceDescription.DeviceIdentification.Version;
          this._deviceInfoControl.ChangeDeviceType(deviceDescription);
        }
        catch {
        }
        // Reached after the empty catch too, so the flag is cleared even when the lookup throws.
        this._isUpdating = false;
      }
    }

    /// <summary>
    /// Only toggles the enabled states; the mode is saved when a radio button's Validating event
    /// fires.
    /// </summary>
    private void ModeRadioButtons_CheckedChanged(object sender, EventArgs e) {
      this.UpdateModeState();
    }

    /// <summary>
    /// A check box has no Validating hook here, so the change is saved and validated at once. Save
    /// skips the Version key while Newest is checked.
    /// </summary>
    private void _deviceVersionNewestCheckBox_CheckedChanged(object sender, EventArgs e) {
      this._deviceVersionTextBox.Enabled = !this._deviceVersionNewestCheckBox.Checked;
      this.OnValidating_SaveAndValidate((object) this, new CancelEventArgs());
    }

    /// <summary>
    /// Opens the device picker, limited by the filter and context for the current parent and mode.
    /// Any exception, including one from building the filter, is swallowed.
    /// </summary>
    private void _deviceIdButton_Click(object sender, EventArgs e) {
      IDeviceIdentification context = (IDeviceIdentification) null;
      string[] filter = (string[]) null;
      try {
        this.GetDeviceContextAndFilter(out context, out filter);
        SelectDeviceForm selectDeviceForm = new SelectDeviceForm();
        selectDeviceForm.Filter = filter;
        selectDeviceForm.Context = context;
        selectDeviceForm.ShowDialog((IWin32Window) this);
        if (selectDeviceForm.DialogResult == DialogResult.OK && selectDeviceForm.SelectedDevice != null) {
          IDeviceIdentification identification = selectDeviceForm.SelectedDevice.DeviceIdentification;
          this._deviceIdTextBox.Text = identification.Id;
          this._deviceTypeTextBox.Text = identification.Type.ToString();
          // Unchecks Newest so the exact version chosen in the dialog is stored by the following
          // save.
          this._deviceVersionNewestCheckBox.Checked = false;
          this._deviceVersionTextBox.Text = identification.Version;
          if (identification is IModuleIdentification)
            this._moduleIdTextBox.Text = ((IModuleIdentification) identification).ModuleId;
          else
            this._moduleIdTextBox.Text = string.Empty;
          this.OnValidating_SaveAndValidate((object) this, new CancelEventArgs());
        }
        else
          this._deviceInfoControl.ChangeDeviceType((IDeviceDescription) null);
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Yields the allowed interface names (filter) and the identification of the device being added
    /// under (context). Both stay null when the parent path resolves to nothing. Plug mode, insert
    /// mode, a connector parent and a device parent in add mode are each handled separately.
    /// </summary>
    private void GetDeviceContextAndFilter(out IDeviceIdentification context, out string[] filter) {
      context = (IDeviceIdentification) null;
      filter = (string[]) null;
      IMetaObject metaFromPath1 = TestActionBase.GetMetaFromPath(this._parentObjectControl.ObjectPath);
      if (metaFromPath1 == null)
        return;
      if (this._pluginPosRadioButton.Checked) {
        // Plug mode reads the parent's first sub-object; its connectors give the interfaces that
        // can be plugged. The context comes from the parent only if the parent is a device.
        Guid subObjectGuid = metaFromPath1.SubObjectGuids[0];
        IDeviceObject obj = APEnvironment.ObjectMgr.GetObjectToRead(metaFromPath1.ProjectHandle, subObjectGuid).Object as IDeviceObject;
        filter = Utilities.GetPossibleInterfacesForPlug(obj.Connectors);
        if (!(metaFromPath1.Object is IDeviceObject deviceObject))
          return;
        context = deviceObject.DeviceIdentification;
      }
      else if (this._insertAtRadioButton.Checked) {
        int insertPos = -1;
        if (!(metaFromPath1.Object is IOrderedSubObjects))
          return;
        IOrderedSubObjects obj1 = metaFromPath1.Object as IOrderedSubObjects;
        // The insert target is named relative to the parent; for example, parent "PLC" and name
        // "Module1" resolve "PLC.Module1".
        IMetaObject metaFromPath2 = TestActionBase.GetMetaFromPath(this._parentObjectControl.ObjectPath + "." + this._insertAtObjectControl.ObjectPath);
        if (metaFromPath2 == null)
          return;
        // The target's index among the parent's ordered children is the position the new device
        // would take.
        insertPos = obj1.GetChildIndex(metaFromPath2.ObjectGuid);
        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaFromPath1.ProjectHandle, metaFromPath1.ObjectGuid);
        if (metaFromPath1.Object is IDeviceObject) {
          filter = (metaFromPath1.Object as IDeviceObject).GetPossibleInterfacesForInsert(insertPos);
          context = (metaFromPath1.Object as IDeviceObject).DeviceIdentification;
        }
        else {
          // A parent that is not a device supplies insert interfaces only when its stub type is an
          // explicit connector. The context then comes from the device that owns the connector, if
          // there is one.
          if (!typeof (IExplicitConnector).IsAssignableFrom(metaObjectStub.ObjectType))
            return;
          filter = (metaFromPath1.Object as IExplicitConnector).GetPossibleInterfacesForInsert(insertPos);
          IDeviceObject connectorDevice = (metaFromPath1.Object as IConnector).GetDeviceObject();
          if (connectorDevice == null)
            return;
          context = connectorDevice.DeviceIdentification;
        }
      }
      else if (metaFromPath1.Object is IConnector) {
        // In add mode with a connector parent, the only allowed interface is that connector's own.
        filter = new string[1]{ (metaFromPath1.Object as IConnector).Interface };
        if (!((metaFromPath1.Object as IConnector).GetDeviceObject() is IDeviceObject deviceObject))
          return;
        context = deviceObject.DeviceIdentification;
      }
      else {
        if (!(metaFromPath1.Object is IDeviceObject))
          return;
        // Passing the sub-object count as the index means appending; a parent with 3 children asks
        // for interfaces at position 3.
        filter = (metaFromPath1.Object as IDeviceObject).GetPossibleInterfacesForInsert(metaFromPath1.SubObjectGuids.Length);
        context = (metaFromPath1.Object as IDeviceObject).DeviceIdentification;
      }
    }

    /// <summary>
    /// Filter callback for the insert-at picker. It accepts a device object only if its parent's
    /// dotted name equals the parent picker's path exactly, using an invariant-culture,
    /// case-sensitive comparison. An object with no parent passes only while the parent path is
    /// empty.
    /// </summary>
    private bool IsDeviceObjectAndChildOf(int projectHandle, Guid objGuid) {
      IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
      if (!ObjectValidators.IsDeviceObject(metaObjectStub))
        return false;
      if (metaObjectStub.ParentObjectGuid == Guid.Empty)
        return string.IsNullOrEmpty(this._parentObjectControl.ObjectPath);
      return APEnvironment.ObjectMgr.GetDottedFullName(projectHandle, metaObjectStub.ParentObjectGuid).Equals(this._parentObjectControl.ObjectPath, StringComparison.InvariantCulture);
    }

    /// <summary>
    /// Writes the common keys, then keeps only the position key that belongs to the current mode
    /// and removes the other, so a position from an earlier mode is not left behind.
    /// </summary>
    public void Save() {
      this._dataAccess.UpdateString("DeviceName", this._deviceNameTextBox.Text);
      this._dataAccess.UpdateString("DeviceParent", this._parentObjectControl.ObjectPath);
      this._dataAccess.UpdateString("AddDeviceMode", this.Mode);
      if (this._addRadioButton.Checked) {
        this._dataAccess.Remove("InsertPos");
        this._dataAccess.Remove("PlugPos");
      }
      else if (this._insertAtRadioButton.Checked) {
        this._dataAccess.UpdateString("InsertPos", this._insertAtObjectControl.ObjectPath);
        this._dataAccess.Remove("PlugPos");
      }
      else {
        this._dataAccess.UpdateString("PlugPos", this._pluginPosTextBox.Text);
        this._dataAccess.Remove("InsertPos");
      }
      this._dataAccess.UpdateString("DeviceID", this._deviceIdTextBox.Text);
      this._dataAccess.UpdateString("DeviceType", this._deviceTypeTextBox.Text);
      this._dataAccess.UpdateBool("NewestVersion", this._deviceVersionNewestCheckBox.Checked);
      // While Newest is checked, the previously stored Version is left as it was.
      if (!this._deviceVersionNewestCheckBox.Checked)
        this._dataAccess.UpdateString("Version", this._deviceVersionTextBox.Text);
      if (!string.IsNullOrEmpty(this._moduleIdTextBox.Text)) {
        this._dataAccess.UpdateString("ModuleID", this._moduleIdTextBox.Text);
      }
      else {
        // An empty module ID removes the key instead of storing an empty string.
        this._dataAccess.Remove("ModuleID");
      }
    }

    public bool CanSave {
      get {
        return true;
      }
    }

    /// <summary>
    /// Clears every error mark first, so fields that have been corrected lose their icons. Then
    /// each configuration message marks the control for its key. The first matched message sets
    /// stMessage and failedControl; for messages on DeviceName and then DeviceID, both get icons,
    /// but the DeviceName text is returned.
    /// </summary>
    private bool Validate(out string stMessage, out Control failedControl) {
      stMessage = (string) null;
      failedControl = (Control) null;
      this._errorProvider.SetError((Control) this._deviceNameTextBox, "");
      this._parentObjectControl.SetError("");
      this._errorProvider.SetError((Control) this._addRadioButton, "");
      this._insertAtObjectControl.SetError("");
      this._errorProvider.SetError((Control) this._pluginPosTextBox, "");
      this._errorProvider.SetError((Control) this._deviceIdTextBox, "");
      this._errorProvider.SetError((Control) this._deviceTypeTextBox, "");
      this._errorProvider.SetError((Control) this._deviceVersionNewestCheckBox, "");
      this._errorProvider.SetError((Control) this._deviceVersionTextBox, "");
      this._errorProvider.SetError((Control) this._moduleIdTextBox, "");
      ICollection<IMessage> collection;
      // The action's own validation takes precedence; otherwise the static configuration check of
      // TestActionAddDevice supplies the messages.
      if (this._action is IValidateableObject validateableObject) {
        validateableObject.Validate();
        collection = validateableObject.ValidationMessages;
      }
      else
        collection = TestActionAddDevice.ValidateConfiguration(this._action);
      if (collection == null || collection.Count == 0) {
        this.UpdateDeviceInfo();
        return true;
      }
      foreach (IMessage message in (IEnumerable<IMessage>) collection) {
        // Messages not tied to a configuration key are skipped. Names missing from the switch are
        // also ignored and do not make the result false.
        if (!(message is IConfigurationMessage configurationMessage))
          continue;
        switch (configurationMessage.Name) {
          case "AddDeviceMode":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = (Control) this._addRadioButton;
            }
            this._errorProvider.SetError((Control) this._addRadioButton, ((IMessage) configurationMessage).Text);
            continue;
          case "DeviceID":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = (Control) this._deviceIdTextBox;
            }
            this._errorProvider.SetError((Control) this._deviceIdTextBox, ((IMessage) configurationMessage).Text);
            continue;
          case "DeviceName":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = (Control) this._deviceNameTextBox;
            }
            this._errorProvider.SetError((Control) this._deviceNameTextBox, ((IMessage) configurationMessage).Text);
            continue;
          case "DeviceParent":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = this._parentObjectControl.Control;
            }
            this._parentObjectControl.SetError(((IMessage) configurationMessage).Text);
            continue;
          case "DeviceType":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = (Control) this._deviceTypeTextBox;
            }
            this._errorProvider.SetError((Control) this._deviceTypeTextBox, ((IMessage) configurationMessage).Text);
            continue;
          case "InsertPos":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = this._insertAtObjectControl.Control;
            }
            this._insertAtObjectControl.SetError(((IMessage) configurationMessage).Text);
            continue;
          case "ModuleID":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = (Control) this._moduleIdTextBox;
            }
            this._errorProvider.SetError((Control) this._moduleIdTextBox, ((IMessage) configurationMessage).Text);
            continue;
          case "NewestVersion":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = (Control) this._deviceVersionNewestCheckBox;
            }
            this._errorProvider.SetError((Control) this._deviceVersionNewestCheckBox, ((IMessage) configurationMessage).Text);
            continue;
          case "PlugPos":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = (Control) this._pluginPosTextBox;
            }
            this._errorProvider.SetError((Control) this._pluginPosTextBox, ((IMessage) configurationMessage).Text);
            continue;
          case "Version":
            if (failedControl == null) {
              stMessage = ((IMessage) configurationMessage).Text;
              failedControl = (Control) this._deviceVersionTextBox;
            }
            this._errorProvider.SetError((Control) this._deviceVersionTextBox, ((IMessage) configurationMessage).Text);
            continue;
        }
      }
      // The device info panel is refreshed on both the success and the failure path.
      this.UpdateDeviceInfo();
      // True when no message matched a known key, even if unmatched messages were reported.
      return failedControl == null;
    }

    /// <summary>
    /// Ignores the outcome and never sets Cancel, so focus can always leave an invalid field.
    /// </summary>
    private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e) {
      string stMessage;
      Control failedControl;
      this.SaveAndValidate(out stMessage, out failedControl);
    }

    /// <summary>
    /// Disposes the designer container, which owns the error provider and tooltip.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The name is in row 0 and the parent label in row 1. The three mode buttons
    /// are in rows 3 to 5, with the plug box beside the last. The device ID, type, version and
    /// module ID are in rows 7 to 10. Each editor's Validating event and each mode button's
    /// CheckedChanged event are hooked up here.
    /// </summary>
    private void InitializeComponent() {
      this.components = (IContainer) new Container();
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (AddDevicePage));
      this._mainTableLayoutPanel = new TableLayoutPanel();
      this._deviceNameLabel = new Label();
      this._parentLabel = new Label();
      this._deviceNameTextBox = new TextBox();
      this._addRadioButton = new RadioButton();
      this._insertAtRadioButton = new RadioButton();
      this._pluginPosRadioButton = new RadioButton();
      this._pluginPosTextBox = new TextBox();
      this._deviceIdLabel = new Label();
      this._deviceTypeLabel = new Label();
      this._deviceVersionLabel = new Label();
      this._moduleIdLabel = new Label();
      this._deviceIdLableLayoutPanel = new TableLayoutPanel();
      this._deviceIdTextBox = new TextBox();
      this._deviceIdButton = new Button();
      this._deviceTypeTextBox = new TextBox();
      this._moduleIdTextBox = new TextBox();
      this.flowLayoutPanel1 = new FlowLayoutPanel();
      this._deviceVersionTextBox = new TextBox();
      this._deviceVersionNewestCheckBox = new CheckBox();
      this._errorProvider = new ErrorProvider(this.components);
      this._toolTip = new ToolTip(this.components);
      this._deviceInfoControl = new DeviceInfoControl();
      this._mainTableLayoutPanel.SuspendLayout();
      this._deviceIdLableLayoutPanel.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      ((ISupportInitialize) this._errorProvider).BeginInit();
      this.SuspendLayout();
      componentResourceManager.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
      this._mainTableLayoutPanel.Controls.Add((Control) this._deviceNameLabel, 0, 0);
      this._mainTableLayoutPanel.Controls.Add((Control) this._parentLabel, 0, 1);
      this._mainTableLayoutPanel.Controls.Add((Control) this._deviceNameTextBox, 1, 0);
      this._mainTableLayoutPanel.Controls.Add((Control) this._addRadioButton, 0, 3);
      this._mainTableLayoutPanel.Controls.Add((Control) this._insertAtRadioButton, 0, 4);
      this._mainTableLayoutPanel.Controls.Add((Control) this._pluginPosRadioButton, 0, 5);
      this._mainTableLayoutPanel.Controls.Add((Control) this._pluginPosTextBox, 1, 5);
      this._mainTableLayoutPanel.Controls.Add((Control) this._deviceIdLabel, 0, 7);
      this._mainTableLayoutPanel.Controls.Add((Control) this._deviceTypeLabel, 0, 8);
      this._mainTableLayoutPanel.Controls.Add((Control) this._deviceVersionLabel, 0, 9);
      this._mainTableLayoutPanel.Controls.Add((Control) this._moduleIdLabel, 0, 10);
      this._mainTableLayoutPanel.Controls.Add((Control) this._deviceIdLableLayoutPanel, 1, 7);
      this._mainTableLayoutPanel.Controls.Add((Control) this._deviceTypeTextBox, 1, 8);
      this._mainTableLayoutPanel.Controls.Add((Control) this._moduleIdTextBox, 1, 10);
      this._mainTableLayoutPanel.Controls.Add((Control) this.flowLayoutPanel1, 1, 9);
      this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
      componentResourceManager.ApplyResources(this._deviceNameLabel, "_deviceNameLabel");
      this._deviceNameLabel.Name = "_deviceNameLabel";
      componentResourceManager.ApplyResources(this._parentLabel, "_parentLabel");
      this._parentLabel.Name = "_parentLabel";
      componentResourceManager.ApplyResources(this._deviceNameTextBox, "_deviceNameTextBox");
      this._deviceNameTextBox.Name = "_deviceNameTextBox";
      this._deviceNameTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources(this._addRadioButton, "_addRadioButton");
      this._addRadioButton.Name = "_addRadioButton";
      this._addRadioButton.TabStop = true;
      this._addRadioButton.UseVisualStyleBackColor = true;
      this._addRadioButton.CheckedChanged += new EventHandler(this.ModeRadioButtons_CheckedChanged);
      this._addRadioButton.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources(this._insertAtRadioButton, "_insertAtRadioButton");
      this._insertAtRadioButton.Name = "_insertAtRadioButton";
      this._insertAtRadioButton.TabStop = true;
      this._insertAtRadioButton.UseVisualStyleBackColor = true;
      this._insertAtRadioButton.CheckedChanged += new EventHandler(this.ModeRadioButtons_CheckedChanged);
      this._insertAtRadioButton.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources(this._pluginPosRadioButton, "_pluginPosRadioButton");
      this._pluginPosRadioButton.Name = "_pluginPosRadioButton";
      this._pluginPosRadioButton.TabStop = true;
      this._pluginPosRadioButton.UseVisualStyleBackColor = true;
      this._pluginPosRadioButton.CheckedChanged += new EventHandler(this.ModeRadioButtons_CheckedChanged);
      this._pluginPosRadioButton.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources(this._pluginPosTextBox, "_pluginPosTextBox");
      this._pluginPosTextBox.Name = "_pluginPosTextBox";
      this._pluginPosTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources(this._deviceIdLabel, "_deviceIdLabel");
      this._deviceIdLabel.Name = "_deviceIdLabel";
      componentResourceManager.ApplyResources(this._deviceTypeLabel, "_deviceTypeLabel");
      this._deviceTypeLabel.Name = "_deviceTypeLabel";
      componentResourceManager.ApplyResources(this._deviceVersionLabel, "_deviceVersionLabel");
      this._deviceVersionLabel.Name = "_deviceVersionLabel";
      componentResourceManager.ApplyResources((object) this._moduleIdLabel, "_moduleIdLabel");
      this._moduleIdLabel.Name = "_moduleIdLabel";
      componentResourceManager.ApplyResources((object) this._deviceIdLableLayoutPanel, "_deviceIdLableLayoutPanel");
      this._mainTableLayoutPanel.SetColumnSpan((Control) this._deviceIdLableLayoutPanel, 2);
      this._deviceIdLableLayoutPanel.Controls.Add((Control) this._deviceIdTextBox, 0, 0);
      this._deviceIdLableLayoutPanel.Controls.Add((Control) this._deviceIdButton, 1, 0);
      this._deviceIdLableLayoutPanel.Name = "_deviceIdLableLayoutPanel";
      componentResourceManager.ApplyResources((object) this._deviceIdTextBox, "_deviceIdTextBox");
      this._deviceIdTextBox.Name = "_deviceIdTextBox";
      this._deviceIdTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources((object) this._deviceIdButton, "_deviceIdButton");
      this._deviceIdButton.Name = "_deviceIdButton";
      this._deviceIdButton.UseVisualStyleBackColor = true;
      this._deviceIdButton.Click += new EventHandler(this._deviceIdButton_Click);
      componentResourceManager.ApplyResources(this._deviceTypeTextBox, "_deviceTypeTextBox");
      this._deviceTypeTextBox.Name = "_deviceTypeTextBox";
      this._deviceTypeTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources(this._moduleIdTextBox, "_moduleIdTextBox");
      this._moduleIdTextBox.Name = "_moduleIdTextBox";
      this._moduleIdTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
      this.flowLayoutPanel1.Controls.Add((Control) this._deviceVersionTextBox);
      this.flowLayoutPanel1.Controls.Add((Control) this._deviceVersionNewestCheckBox);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      componentResourceManager.ApplyResources(this._deviceVersionTextBox, "_deviceVersionTextBox");
      this._deviceVersionTextBox.Name = "_deviceVersionTextBox";
      this._deviceVersionTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      componentResourceManager.ApplyResources(this._deviceVersionNewestCheckBox, "_deviceVersionNewestCheckBox");
      this._deviceVersionNewestCheckBox.Name = "_deviceVersionNewestCheckBox";
      this._deviceVersionNewestCheckBox.UseVisualStyleBackColor = true;
      this._deviceVersionNewestCheckBox.CheckedChanged += new EventHandler(this._deviceVersionNewestCheckBox_CheckedChanged);
      this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
      this._errorProvider.ContainerControl = (ContainerControl) this;
      componentResourceManager.ApplyResources((object) this._deviceInfoControl, "_deviceInfoControl");
      this._deviceInfoControl.Name = "_deviceInfoControl";
      componentResourceManager.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add((Control) this._deviceInfoControl);
      this.Controls.Add((Control) this._mainTableLayoutPanel);
      this.Name = nameof (AddDevicePage);
      this._mainTableLayoutPanel.ResumeLayout(false);
      this._mainTableLayoutPanel.PerformLayout();
      this._deviceIdLableLayoutPanel.ResumeLayout(false);
      this._deviceIdLableLayoutPanel.PerformLayout();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      ((ISupportInitialize) this._errorProvider).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
