/*
 * Extends the EtherCAT device scan control, which shows scanned devices and configured devices in
 * two tree tables, with extra alias columns, Disable, Move Up and Move Down buttons,
 * checkbox-header toggling, cross-table highlighting and a background loop that writes new alias
 * addresses to each device's EEPROM. Much of the base control's state is reached through
 * private-member lookups by name. Those accessors feed the editing handlers, which change device
 * flags and `AdditionalParams` and then call `ResetEquality` followed by `RefreshDeviceList` to
 * rebuild the view. Any path that sets `ConfigStructChanged` to true changes `AutoResolveBtn`, so
 * that button must be assigned first. Alias writes run on a thread-pool thread; UI updates are
 * marshalled through `ParametersTree.Invoke`, and `_manualStopEvent` lets the Stop button end the
 * loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ReadWriteAlias;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch;
using PelreLin.FenlaRex.ControlLib.Utility;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// The properties near the end read private fields and call private methods of the base control
    /// by name. Those string names must keep matching the base class's members, because the
    /// compiler cannot check them.
    /// </summary>
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/ethercat_devices_scan.htm")]
    public class ScanControlEx : ScanControl, IDIATreeTableViewEditor, IScanControlEx
    {
        #region Constructor

        /// <summary>
        /// Order matters here. The tree views get this control as their editor before columns are
        /// added. The columns are added to the models reached through private fields.
        /// `ConfigStructChanged` is set to false only, which never touches the still-unassigned
        /// `AutoResolveBtn`.
        /// </summary>
        public ScanControlEx()
        {
            //Replace tree table renderer and editor to override its default behaviors
            InitDIATreeTableView(_parametersTree);
            InitDIATreeTableView(_treeConfiguredDevices);
            // Read once here. `IsGatewayConnected` and the alias write loop both address the
            // master through this value.
            MasterGuid = Utilities.GetMasterGuid();

            // Initialize Move buttons
            _btMoveUp = new Button();
            _btMoveDown = new Button();

            //DIASTUDIO-3144 - Hides CopyAll to use Disable instead
            BtCopyAll.Visible = false;
            BtChangeTo.Visible = false;
            // Delete takes the hidden Change To button's slot. The new Disable button is placed in
            // the Copy All slot further down.
            BtDelete.Location = BtChangeTo.Location;

            // Controls hosted on this form (GroupBox + BT Move+Disable + Up+Down)
            GroupBox.Controls.Add(_btMoveUp);
            GroupBox.Controls.Add(_btMoveDown);

            //BT Move Up
            _btMoveUp.Name = "_btMoveUp";
            _btMoveUp.BackgroundImage = Resource.Move_up;
            _btMoveUp.BackgroundImageLayout = ImageLayout.Stretch;
            _btMoveUp.UseVisualStyleBackColor = true;

            //BT Move Down
            _btMoveDown.Name = "_btMoveDown";
            _btMoveDown.UseVisualStyleBackColor = true;
            _btMoveDown.BackgroundImage = Resource.Move_down;
            _btMoveDown.BackgroundImageLayout = ImageLayout.Stretch;
            Tooltip.SetToolTip(_btMoveDown, Resource.MOVEDOWNBUTTONTEXT);

            // Initialize Disable button
            _btDisable = new Button();
            _btDisable.Name = "_btDisable";
            _btDisable.Size = new Size(40, 40);
            // This position is temporary: once the offsets between the native buttons are known,
            // it is replaced by the Copy All button's location.
            _btDisable.Location = new Point(6, 249);
            _btDisable.UseVisualStyleBackColor = true;
            _btDisable.Click += new EventHandler(_btDisable_Click);
            // The tag holds the action the next click performs, as the enum name string.
            // `_btDisable_Click` compares it with `Result.Disabled.ToString()`, and any other tag
            // value is treated as enable.
            _btDisable.Tag = Result.Disabled.ToString();
            _btDisable.BackgroundImage = Resource.Disable;
            _btDisable.BackgroundImageLayout = ImageLayout.Stretch;
            Tooltip.SetToolTip(_btDisable, Resource.DISABLEBUTTONTEXT);

            GroupBox.Controls.Add(_btDisable);

            //Move all design from native buttons to custom ones
            int verticalOffset = BtCopyAll.Location.Y - BtChangeTo.Location.Y;
            Size buttonSize = BtDelete.Size;
            _btMoveUp.Size = buttonSize;
            _btMoveDown.Size = buttonSize;
            _btDisable.Location = BtCopyAll.Location;
            _btMoveUp.Location = new Point(_btDisable.Location.X, _btDisable.Location.Y + verticalOffset);
            _btMoveDown.Location = new Point(_btMoveUp.Location.X, _btMoveUp.Location.Y + verticalOffset);
            Tooltip.SetToolTip(_btMoveUp, Resource.MOVEUPBUTTONTEXT);

            // Hook Events
            _btMoveDown.Click += new EventHandler(_btMoveDown_Click);
            _btMoveUp.Click += new EventHandler(_btMoveUp_Click);

            // These start as empty devices rather than null. The Clear methods restore the same
            // empty state, so readers never meet null.
            DeviceSelectedBeforeMove = new ScannedDeviceEx();
            DeviceSelectedBeforeCopy = new ScannedDeviceEx();

            // A false value skips `OnConfigStructChanged`. This matters because `AutoResolveBtn`
            // has not been assigned yet at this point.
            ConfigStructChanged = false;

            // Five columns are requested for the scanned model and three for the configured model.
            // `AddColumn` skips any name the model already has (ignoring case), so building the
            // control again does not duplicate columns.
            AddColumn(ScannedModel.GetUnderlyingModel(), Resource.ALIASADDRESS, new AliasTreeTableViewRender(false, false), TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(ScannedModel.GetUnderlyingModel(), Resource.ALIASADDRESS_NEW, new NewAliasTreeTableViewRender(false), TextBoxTreeTableViewEditor.TextBox, true);
            AddColumn(ScannedModel.GetUnderlyingModel(), Resource.ENABLE_WRITE_ALIAS, new DeltaCheckBoxTreeTableViewRenderer(false), new EnableWriteAliasTreeTableViewEditor(this), true);
            AddColumn(ScannedModel.GetUnderlyingModel(), Resource.WRITE_RESULT, new WriteAliasResultTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(ScannedModel.GetUnderlyingModel(), Resource.COMPARE_RESULT_COL_HEADER, new LabelTreeTableViewRenderEx(false), TextBoxTreeTableViewEditor.TextBox, true); //Option Compare Result

            // Although this column is editable, whether a row's alias can actually be edited is
            // decided per device by the `bEditable` flag that the Enable Alias column toggles.
            AddColumn(this.ConfiguredModel.GetUnderlyingModel(), Resource.ALIASADDRESS, new AliasTreeTableViewRender(false, true), TextBoxTreeTableViewEditor.TextBox, true); // No checkbox !
            AddColumn(this.ConfiguredModel.GetUnderlyingModel(), Resource.ENABLEALIASADDRESS, new DeltaCheckBoxTreeTableViewRenderer(false, true), new DeltaCheckBoxTreeTableViewEditor(this), true, HorizontalAlignment.Center);
            AddColumn(this.ConfiguredModel.GetUnderlyingModel(), Resource.COMPARE_RESULT_COL_HEADER, new LabelTreeTableViewRenderEx(false), TextBoxTreeTableViewEditor.TextBox, false); //Configured Compare Result

            AllScannedExpanded = new List<ITreeTableNode>();
            AllConfiguredExpanded = new List<ITreeTableNode>();
            ConfiguredDeviceNames = new LList<string>();

            CheckNotInProject.Checked = true;	//DIASTUDIO-3081 Always active true
            CheckNotInProject.Visible = false;
            // The base handler is called directly with null sender and arguments. This makes the
            // base filter apply the checked state, which was set programmatically and then hidden,
            // without any user event.
            CheckNotInProject_CheckedChanged(null, null);

            // Column 0 of both trees is made read-only, so the device name column cannot be edited
            // in place.
            ParametersTree.SetColumnEditable(0, false);
            this.TreeConfiguredDevices.SetColumnEditable(0, false);

            // Both trees share the selection-changed and lost-focus handlers; each handler works
            // out from the sender which tree raised it.
            TreeConfiguredDevices.SelectionChanged += TreeTableSelectionChanged;
            TreeConfiguredDevices.AfterEdit += TreeConfiguredDevicesAfterEdit;
            TreeConfiguredDevices.AfterEditAccepted += TreeConfiguredDevicesAfterEditAccepted;
            TreeConfiguredDevices.LostFocus += TreeLostFocus;

            ParametersTree.SelectionChanged += TreeTableSelectionChanged;
            ParametersTree.AfterEditAccepted += ParameterTreeDevicesAfterEditAccepted;
            ParametersTree.LostFocus += TreeLostFocus;

            // Saved widths are restored while no width-changed handler is attached.
            // `SubscribeColumnWidthChangedEvents` attaches them later, so restoring here does not
            // write the widths straight back.
            ReSizeTreeTablesColumnWidth();

            // Evaluated once; the getter-only property does not follow later login or logout of
            // the controller application.
            AppLoggedIn = IsControllerAppLoggedIn();

            // `IgnoreUnknownDevicesCheckedChanged` flips this shared flag instead of reading the
            // checkbox. The flag and the checkbox therefore both start out off here, so each click
            // keeps them in step.
            Utilities.IgnoreUnknownDevices = false;
            _ignoreUnknownDevices = CreateIgnoreUnknownDevices();
            // Layout is suspended while the checkbox is added at column 0, row 1 of the panel,
            // then resumed and performed once.
            TableLayoutPanel2.SuspendLayout();
            TableLayoutPanel2.Controls.Add(_ignoreUnknownDevices, 0, 1);
            TableLayoutPanel2.ResumeLayout(false);
            TableLayoutPanel2.PerformLayout();
        }

        /// <summary>
        /// Manual-reset event used as the stop signal for the alias write loop. Stop sets it; each
        /// new write run and the loop's `finally` block reset it.
        /// </summary>
        private readonly ManualResetEvent _manualStopEvent = new ManualResetEvent(false);
        #endregion

        /// <summary>
        /// True only when there are filtered scanned devices and either unknown devices are ignored
        /// or no device description is missing. For example, with devices present and two missing
        /// descriptions it returns false until the ignore option is turned on.
        /// </summary>
        internal bool CanAutoResolve()
        {
            return FilteredDevices.Any() && (Utilities.IgnoreUnknownDevices || MissingDevDesc.Count == 0);
        }

        #region Public Properties

        /// <summary>
        /// A deep copy of selected Config device for Copy/Paste
        /// </summary>
        public ScannedDeviceEx DeviceSelectedBeforeMove { get; private set; }

        /// <summary>
        /// The selected Scanned device for Copy/Paste
        /// </summary>
        public ScannedDeviceEx DeviceSelectedBeforeCopy { get; private set; }

        /// <summary>
        /// Determines if any configstruct changed control should warn
        /// </summary>
        public bool ConfigStructChanged
        {
            get { return this._configStructChanged; }
            // Setting true calls `OnConfigStructChanged` every time, even when the value was
            // already true. That switches `AutoResolveBtn` to Reset, so the button must be
            // assigned before any edit reaches this setter.
            set
            {
                if (_configStructChanged != value)
                {
                    _configStructChanged = value;
                }
                if (value)
                {
                    OnConfigStructChanged();
                }
            }
        }
        public bool AliasAddressChanged { get; set; }

        internal IList<ITreeTableNode> AllScannedExpanded { get; set; }

        internal IList<ITreeTableNode> AllConfiguredExpanded { get; set; }

        /// <summary>
        /// Nothing in this class assigns it. `OnConfigStructChanged` and
        /// `IgnoreUnknownDevicesCheckedChanged` dereference it, so it has to be set before either
        /// can run.
        /// </summary>
        internal Button AutoResolveBtn { get; set; }

        internal LList<string> ConfiguredDeviceNames { get; set; }

        internal bool AppLoggedIn { get; }

        #endregion Public Properties

        #region Private Variables
        private bool _configStructChanged;
        private readonly Button _btMoveUp;
        private readonly Button _btMoveDown;
        private readonly Button _btDisable;
        internal CheckBox _ignoreUnknownDevices;
        /// <summary>
        /// Holds one one-shot timer per alias request. It is created after a request is sent and
        /// stopped and cleared by `ServiceFinished`.
        /// </summary>
        private System.Timers.Timer _watchdogTimer;
        /// <summary>
        /// Created on first use through the `ETCService` property and reused for every device in a
        /// write run.
        /// </summary>
        private ETCServicesWrapper _etcService = null;
        /// <summary>
        /// Written by the background write loop and read by `ServiceFinished`, which may run on the
        /// service callback thread, the watchdog timer's thread or the UI thread when Stop is
        /// pressed.
        /// </summary>
        private ScannedDeviceEx CurrentWriteDevice = null;

        #endregion Private Variables

        #region Novo eventhandler para click na coluna do CheckBox
        /// <summary>
        /// Clique na GridView coluna que coluna que tem o controle CheckBox + BT CheckAll
        /// </summary>
        public void OnCbxColumnClick(TreeTableView treeTableView, int colIndex)
        {
            // A fully checked header turns every value off; unchecked, mixed, or the no-values
            // state turns them on. The two known trees route to device-level updates that also
            // switch alias editability, while any other tree has its boolean cells overwritten
            // directly.
            if (treeTableView == null) throw new ArgumentException("treeTableView");

            //Recupera estado do CheckBox
            CheckBoxState state = GetCbxCheckState(treeTableView, colIndex);

            if (treeTableView.Equals(_treeConfiguredDevices))
            {
                SetEnableAliasToAllChild(!state.Equals(CheckBoxState.CheckedNormal));
                return;
            }

            if (treeTableView.Equals(_parametersTree))
            {
                SetEnableWriteAliasToAllChild(!state.Equals(CheckBoxState.CheckedNormal));
                return;
            }

            SetValueToAllChild(treeTableView.Model, colIndex, !state.Equals(CheckBoxState.CheckedNormal));
        }

        /// <summary>
        /// Recupera estado do CheckBox para cada coluna
        /// </summary>
        public CheckBoxState GetCbxCheckState(TreeTableView treeTableView, DrawListViewColumnHeaderEventArgs e)
        {
            if (e == null) throw new ArgumentException("e");

            // Header draw events from the custom view already carry a check state, so it is used
            // as is. Plain header events fall back to scanning the column's values.
            DIADrawListViewColumnHeaderEventArgs diaInfo = e as DIADrawListViewColumnHeaderEventArgs;

            if (diaInfo == null)
            {
                return GetCbxCheckState(treeTableView, e.ColumnIndex);
            }

            return diaInfo.CheckState;
        }
        /// <summary>
        /// Recupera estado do CheckBox para cada coluna
        /// </summary>
        public CheckBoxState GetCbxCheckState(TreeTableView treeTableView, int columnIndex)
        {
            if (treeTableView == null) throw new ArgumentException("treeTableView");

            List<Boolean> allValues = new List<Boolean>();
            List<Boolean> allState = new List<Boolean>();
            GetAllValues(treeTableView.Model, columnIndex, allValues, allState);
            // No collected value means no editable device has a boolean in this column, which is
            // shown as a disabled unchecked box. For example, [true, true] gives Checked, [false]
            // gives Unchecked and [true, false] gives Mixed.
            if (!allValues.Any()) return CheckBoxState.UncheckedDisabled;

            if (allValues.TrueForAll(v => v.Equals(true))) return CheckBoxState.CheckedNormal;

            if (allValues.TrueForAll(v => v.Equals(false))) return CheckBoxState.UncheckedNormal;

            return CheckBoxState.MixedNormal;
        }

        /// <summary>
        /// Only the two custom generic tree view types receive this control as their editor; any
        /// other view is left as it is.
        /// </summary>
        private void InitDIATreeTableView(TreeTableView treeTableView)
        {
            if (treeTableView is DIATreeTableView<DeltaCheckBoxTreeTableViewRenderer, DeltaCheckBoxTreeTableViewEditor>)
            {
                (treeTableView as DIATreeTableView<DeltaCheckBoxTreeTableViewRenderer, DeltaCheckBoxTreeTableViewEditor>).SetEditor(this);
            }
            else if (treeTableView is DIATreeTableView<DeltaCheckBoxTreeTableViewRenderer, EnableWriteAliasTreeTableViewEditor>)
            {
                (treeTableView as DIATreeTableView<DeltaCheckBoxTreeTableViewRenderer, EnableWriteAliasTreeTableViewEditor>).SetEditor(this);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, visiting a node's children before the node itself. A cell is
        /// overwritten with "True" or "False" only if it is editable and its current value already
        /// parses as a boolean, so text and empty cells are never turned into flags.
        /// </summary>
        private void SetValueToAllChild(ITreeTableModel model, int columnIndex, Boolean newValue, ITreeTableNode parentNode = null)
        {
            int count = parentNode == null ? model.Sentinel.ChildCount : parentNode.ChildCount;

            for (int i = 0; i < count; i++)
            {
                ITreeTableNode node = parentNode == null ? model.Sentinel.GetChild(i) : parentNode.GetChild(i);
                if (node.HasChildren)
                {
                    SetValueToAllChild(model, columnIndex, newValue, node);
                }

                if (!node.IsEditable(columnIndex)) continue;

                Object value = node.GetValue(columnIndex);
                if (value != null && Boolean.TryParse(value.ToString(), out _))
                {
                    node.SetValue(columnIndex, newValue.ToString());
                }
            }
        }

        /// <summary>
        /// Does nothing when the configured list is empty. Otherwise it changes the flags, clears
        /// comparison results, rebuilds the view and marks the configuration as structurally
        /// changed.
        /// </summary>
        private void SetEnableAliasToAllChild(Boolean newValue)
        {
            if (!ConfigDevices.Any()) return;

            UpdateEnableAliasAddress(ConfigDevices, newValue);

            ResetEquality();
            RefreshDeviceList();
            ConfigStructChanged = true;
        }

        /// <summary>
        /// Unlike the configured-side variant, this neither resets comparison results nor sets
        /// `ConfigStructChanged`; only the scanned devices' write flags and the view change.
        /// </summary>
        private void SetEnableWriteAliasToAllChild(Boolean newValue)
        {
            if (!FilteredDevices.Any()) return;

            UpdateEnableWriteAliasAddress(FilteredDevices, newValue);

            RefreshDeviceList();
        }

        /// <summary>
        /// Recursive over the configured tree. For each device that has an editable Enable Alias
        /// column and is neither disabled nor fixed, it writes the new flag and makes the Alias
        /// column editable exactly when the flag is true.
        /// </summary>
        private void UpdateEnableAliasAddress(LList<ScannedDevice> configDevices, Boolean value)
        {
            foreach (ScannedDevice device in configDevices)
            {
                // A device without a parameter list is passed over, but its sub-devices are still
                // visited.
                if (device.AdditionalParams == null)
                {
                    UpdateEnableAliasAddress(device.subDevices, value);
                    continue;
                }

                // Only an editable enable column counts, so devices whose columns
                // `DisableColumnEdit` has locked are skipped even before the disabled check below.
                DeviceScanAdditionalParametersEx enableColumn =
                    device.AdditionalParams.OfType<DeviceScanAdditionalParametersEx>()
                          .FirstOrDefault(a => a.bEditable && a.stColumnName.Equals(Resource.ENABLEALIASADDRESS, StringComparison.InvariantCultureIgnoreCase));

                if (enableColumn != null)
                {
                    ScannedDeviceEx configDevice = device as ScannedDeviceEx;

                    if (configDevice != null &&
                        !configDevice.ComparisonResult.HasFlag(Result.Disabled) && // Disabled devices are not editable
                        !configDevice.FixedDevice // Fixed devices have fixed alias value, not editable
                       )
                    {
                        // enableColumn is the value and the editability of alias column + it's editability should be set
                        enableColumn.stValue = value.ToString();

                        // Find aliasColumn and set editability
                        DeviceScanAdditionalParametersEx aliasColumn = device.AdditionalParams.OfType<DeviceScanAdditionalParametersEx>()
                                                                                         .FirstOrDefault(a => a.stColumnName.Equals(Resource.ALIASADDRESS, StringComparison.InvariantCultureIgnoreCase));

                        if (aliasColumn != null)
                        {
                            aliasColumn.bEditable = value;
                        }
                    }
                }

                UpdateEnableAliasAddress(device.subDevices, value);
            }
        }

        /// <summary>
        /// Same traversal as `UpdateEnableAliasAddress`, but for the scanned list. The flag drives
        /// the editability of the New Alias column, and only fixed devices are excluded, not
        /// disabled ones.
        /// </summary>
        private void UpdateEnableWriteAliasAddress(LList<ScannedDevice> scannedDevices, Boolean value)
        {
            foreach (ScannedDevice device in scannedDevices)
            {
                if (device.AdditionalParams == null)
                {
                    UpdateEnableWriteAliasAddress(device.subDevices, value);
                    continue;
                }

                DeviceScanAdditionalParametersEx enableWriteAliasColumn = device.AdditionalParams.OfType<DeviceScanAdditionalParametersEx>()
                                                                                                 .FirstOrDefault(a => a.bEditable && a.stColumnName.Equals(Resource.ENABLE_WRITE_ALIAS, StringComparison.InvariantCultureIgnoreCase));

                if (enableWriteAliasColumn != null)
                {
                    ScannedDeviceEx scannedDevice = device as ScannedDeviceEx;

                    // Fixed devices have fixed alias value, not editable
                    if (scannedDevice != null && !scannedDevice.FixedDevice)
                    {
                        // enableWriteAliasColumn is the value and the editability of new alias column + it's editability should be set
                        enableWriteAliasColumn.stValue = value.ToString(CultureInfo.InvariantCulture);

                        // Find new aliasColumn and set editability
                        DeviceScanAdditionalParametersEx newAliasColumn = device.AdditionalParams.OfType<DeviceScanAdditionalParametersEx>()
                                                                                         .FirstOrDefault(a => a.stColumnName.Equals(Resource.ALIASADDRESS_NEW, StringComparison.InvariantCultureIgnoreCase));

                        if (newAliasColumn != null)
                        {
                            newAliasColumn.bEditable = value;
                        }
                    }
                }

                UpdateEnableWriteAliasAddress(device.subDevices, value);
            }
        }

        /// <summary>
        /// Collects, depth-first, the boolean values of one column for devices that can be edited.
        /// `allState` receives each value's cell editability at the same position, so the two lists
        /// stay parallel.
        /// </summary>
        private void GetAllValues(ITreeTableModel model, int columnIndex, IList<Boolean> allValues, IList<Boolean> allState, ITreeTableNode parentNode = null)
        {
            int count = parentNode == null ? model.Sentinel.ChildCount : parentNode.ChildCount;

            for (int i = 0; i < count; i++)
            {
                ITreeTableNode node = parentNode == null ? model.Sentinel.GetChild(i) : parentNode.GetChild(i);
                if (node.HasChildren)
                {
                    GetAllValues(model, columnIndex, allValues, allState, node);
                }

                ScannedDeviceEx configDevice = DeviceScanNodeEx.GetItemData(node);
                if (configDevice == null ||
                    configDevice.FixedDevice || // Fixed devices have fixed alias value, not editable (UnConfigured Device is ScannedDeviceEx Fixed is true)
                    configDevice.devsdesc == null) // Empty device have no devsdesc property because it can't be editable (UnScanned Device devsdesc should be null)
                {
                    continue;
                }

                // Blank or non-boolean cells add nothing, so a column of text yields empty lists.
                object value = node.GetValue(columnIndex);
                if (value != null
                    && !string.IsNullOrWhiteSpace(value.ToString())
                    && Boolean.TryParse(value.ToString(), out bool result))
                {
                    allValues.Add(result);
                    allState.Add(node.IsEditable(columnIndex));
                }
            }
        }

        #endregion Novo eventhandler para click na coluna do CheckBox

        #region Public Methods

        /// <summary>
        /// Builds a renderer from a type looked up by name in the base control's assembly, passing
        /// false to its constructor. If the created object is not a renderer, the `as` cast returns
        /// null.
        /// </summary>
        public static ITreeTableViewRenderer CreateLabelTreeTableViewRenderer()
        {
            return Reflection.CreateInstance(typeof(ScanControl).Assembly.GetType(" PELTELOR.ElreVia.DeviceScan.MyLabelTreeTableViewRenderer"), BindingFlags.Instance | BindingFlags.Public, new object[] { false }) as ITreeTableViewRenderer;
        }

        /// <summary>
        /// Add's column to a model
        /// </summary>
        public void AddColumn(DefaultTreeTableModel treeTableModel, String colName, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, Boolean editable, HorizontalAlignment alignment = HorizontalAlignment.Left)
        {
            // Adds the column only if the model has no column with that name, ignoring case. A
            // null model is ignored.
            if (treeTableModel != null)
            {
                var column = treeTableModel.GetColumns().FirstOrDefault(n => n.Name.Equals(colName, StringComparison.InvariantCultureIgnoreCase));

                if (column == null)
                    treeTableModel.AddColumn(colName, alignment, renderer, editor, editable);
            }
        }

        #endregion Public Methods

        #region Events Handler

        /// <summary>
        /// When a device is disabled the row is greyed
        /// Technically it remains in the lists to allow this feature
        /// Here we use the "ENABLEALIASADDRESS" to define if device is enabled on the configuration(i.e. the downloaded configuration)
        /// For the scanned list, we need to kepp some information to generate a consistant result
        /// ScanCommand.ExecuteDevice()
        /// ScanCommand.GenerateEtherCAT()
        /// </summary>
        private void _btDisable_Click(object sender, EventArgs e)
        {
            // Without a selected configured device there is nothing to toggle. Otherwise the
            // structure is marked as changed before the device is touched.
            if (ConfigSelectedNode == null) { return; }
            ConfigStructChanged = true;
            ScannedDeviceEx toggleDevice = DeviceScanNodeEx.GetItemData((ITreeTableNode)ConfigSelectedNode);
            // The button tag chooses the direction; every tag other than the Disabled name enables
            // the device.
            if (((string)_btDisable.Tag) == Result.Disabled.ToString())
            {
                DisableSelectedScannedDevice(toggleDevice);
            }
            else
            {
                EnableSelectedScannedDevice(toggleDevice);
            }

            // For the configured list, `ResetEquality` keeps Added and Disabled results, so the
            // state just set survives the reset before the view is rebuilt.
            ResetEquality();
            RefreshDeviceList();
        }

        /// <summary>
        /// Recursive over `ScannedDeviceEx` children, ending with each device's alias columns
        /// locked. An Added device becomes Added|Disabled so the added marker survives; any other
        /// device becomes only Disabled. For example, a device whose result was Added and a child
        /// with no result become Added|Disabled and Disabled.
        /// </summary>
        private void DisableSelectedScannedDevice(ScannedDeviceEx scannedDevice)
        {
            scannedDevice.ResultAction &= ~Result.Enabled; // remove flag enabled scanresult
            scannedDevice.ResultAction |= Result.Disabled; // set flag to do not compare from result

            if (scannedDevice.ComparisonResult.HasFlag(Result.Added))
            {
                scannedDevice.UpdateResult(scannedDevice.ComparisonResult | Result.Disabled);
            }
            else
            {
                scannedDevice.UpdateResult(Result.Disabled);
            }

            if (scannedDevice.subDevices.Count > 0)
            {
                foreach (ScannedDeviceEx child in scannedDevice.subDevices.OfType<ScannedDeviceEx>())
                {
                    DisableSelectedScannedDevice(child);
                }
            }

            DisableColumnEdit(scannedDevice);
        }

        /// <summary>
        /// Reverses `DisableSelectedScannedDevice`: an Added device keeps only Added, and every
        /// other device returns to None. Editability is then restored per device by
        /// `EnableColumnEdit`.
        /// </summary>
        private void EnableSelectedScannedDevice(ScannedDeviceEx scannedDevice)
        {
            scannedDevice.ResultAction &= ~Result.Disabled;
            scannedDevice.ResultAction |= Result.Enabled;

            if (scannedDevice.ComparisonResult.HasFlag(Result.Added))
            {
                scannedDevice.UpdateResult(Result.Added);
            }
            else
            {
                scannedDevice.UpdateResult(Result.None);
            }

            if (scannedDevice.subDevices.Count > 0)
            {
                foreach (ScannedDeviceEx child in scannedDevice.subDevices.OfType<ScannedDeviceEx>())
                {
                    EnableSelectedScannedDevice(child);
                }
            }

            EnableColumnEdit(scannedDevice);
        }

        /// <summary>
        /// The Enable Alias column becomes editable again, but the Alias column is unlocked only
        /// when the enable value parses as true. "True" unlocks it, while "False" or unparseable
        /// text leaves it locked.
        /// </summary>
        private void EnableColumnEdit(ScannedDevice scannedDevice)
        {
            var enableColumn = scannedDevice.AdditionalParams
                .Find(n => string.Equals(n.stColumnName, Resource.ENABLEALIASADDRESS, StringComparison.Ordinal));

            if (enableColumn != null)
            {
                enableColumn.bEditable = true;

                if (bool.TryParse(enableColumn.stValue, out bool value) && value)
                {
                    var alias = scannedDevice.AdditionalParams
                    .Find(n => string.Equals(n.stColumnName, Resource.ALIASADDRESS, StringComparison.Ordinal));

                    if (alias != null)
                    {
                        alias.bEditable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Locks both alias columns whatever their values. Names are matched ordinally and
        /// case-sensitively here, unlike the case-insensitive lookups in
        /// `UpdateEnableAliasAddress`.
        /// </summary>
        internal void DisableColumnEdit(ScannedDevice scannedDevice)
        {
            var enableColumn = scannedDevice.AdditionalParams.Find(n => string.Equals(n.stColumnName, Resource.ENABLEALIASADDRESS, StringComparison.Ordinal));
            if (enableColumn != null)
            {
                enableColumn.bEditable = false;
            }

            var alias = scannedDevice.AdditionalParams.Find(n => string.Equals(n.stColumnName, Resource.ALIASADDRESS, StringComparison.Ordinal));

            if (alias != null)
            {
                alias.bEditable = false;
            }
        }

        /// <summary>
        /// Called just before a move is applied, so `DeviceSelectedBeforeMove` holds a recursive
        /// copy of the moved device's state from before the change.
        /// </summary>
        private void SetSelectedConfigDevice()
        {
            if (Utilities.InvokeScanControlPrivateMethod(this, "GetConfigSelectedNode") is ITreeTableNode selectedNode)
            {
                DeviceScanNodeEx.GetItemData(selectedNode).CopyToRecursive(DeviceSelectedBeforeMove, false);
            }
        }

        /// <summary>
        /// Resets to an empty device rather than null, matching the constructor's starting state.
        /// </summary>
        public void ClearSelectedConfigDevice()
        {
            DeviceSelectedBeforeMove = new ScannedDeviceEx();
        }

        /// <summary>
        /// A null argument is ignored and the previous selection is kept.
        /// </summary>
        public void SetSelectedScannedDevice(ScannedDeviceEx device)
        {
            if (device == null)
            {
                return;
            }

            DeviceSelectedBeforeCopy = device;
        }

        public void ClearSelectedScannedDevice()
        {
            DeviceSelectedBeforeCopy = new ScannedDeviceEx();
        }

        /// <summary>
        /// Move up btn
        /// </summary>
        private void _btMoveUp_Click(object sender, EventArgs e)
        {
            MoveDevice(ConfigChange.MOVEUP);
        }

        /// <summary>
        /// Move down btn
        /// </summary>
        private void _btMoveDown_Click(object sender, EventArgs e)
        {
            MoveDevice(ConfigChange.MOVEDOWN);
        }

        /// <summary>
        /// Moves the selected configured device one place up or down among its siblings. At the
        /// edge of a junction's explicit connector, it moves into the neighbouring connector
        /// instead.
        /// </summary>
        private void MoveDevice(ConfigChange action)
        {
            if (!(Utilities.InvokeScanControlPrivateMethod(this, "GetConfigSelectedNode") is ITreeTableNode configSelectedNode))
                return;
            try
            {
                // Set before any check, so even a move that is then refused switches the
                // auto-resolve button to Reset.
                ConfigStructChanged = true;

                ScannedDevice itemData = Reflection.GetProperty(configSelectedNode, "ItemData") as ScannedDevice;
                IScannedDevice parentItemData = configSelectedNode.Parent == null ? null : DeviceScanNodeEx.GetItemData(configSelectedNode.Parent);

                if (!TryGetSiblingDevices(configSelectedNode, parentItemData, out LList<ScannedDevice> siblingDevices))
                    return;

                // This is the position in the sibling list sorted by `iIndex`, not in the original
                // sub-device list.
                int curIndex = siblingDevices.FindIndex(d => d.Equals(itemData));

                if (action.Equals(ConfigChange.MOVEUP))
                {
                    // A null connector list from `CanMoveUp` means a plain swap with the previous
                    // sibling. A non-null list means moving to the end of the previous explicit
                    // connector.
                    if (CanMoveUp(curIndex, parentItemData, out List<IScannedDevice> junctionConnectors, out int explicitConnectorIdx))
                    {
                        SetSelectedConfigDevice();
                        if (junctionConnectors == null)
                            SwapDevice(itemData, siblingDevices, curIndex - 1);
                        else
                            SwapExplicitConnector(itemData, junctionConnectors, explicitConnectorIdx, -1);
                    }
                    else
                        return;
                }
                else if (action.Equals(ConfigChange.MOVEDOWN))
                {
                    // Mirrors the up case: a plain swap with the next sibling, or a move to the
                    // front of the next explicit connector.
                    if (CanMoveDown(curIndex, parentItemData, siblingDevices, out List<IScannedDevice> junctionConnectors, out int explicitConnectorIdx))
                    {
                        SetSelectedConfigDevice();
                        if (junctionConnectors == null)
                            SwapDevice(itemData, siblingDevices, curIndex + 1);
                        else
                            SwapExplicitConnector(itemData, junctionConnectors, explicitConnectorIdx, 1);
                    }
                    else
                        return;
                }

                // Comparison flags are cleared and the tables rebuilt only after a move has
                // actually been applied.
                ResetEquality();
                RefreshDeviceList();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the same checks as `MoveDevice` without changing anything, so both buttons stay
        /// disabled whenever a move would be refused. Junctions and empty slots can never be moved.
        /// </summary>
        public void CheckMoveButtonEnable(out Boolean up, out Boolean down)
        {
            up = down = false;

            if (!(Utilities.InvokeScanControlPrivateMethod(this, "GetConfigSelectedNode") is ITreeTableNode configSelectedNode))
                return;

            ScannedDeviceEx itemData = DeviceScanNodeEx.GetItemData(configSelectedNode);
            if (itemData is ScannedJunctionEx || Utilities.IsEmptySlot(itemData, false))
            {
                up = down = false;
                return;
            }

            IScannedDevice parentItemData = configSelectedNode.Parent == null ? null : DeviceScanNodeEx.GetItemData(configSelectedNode.Parent);

            if (!TryGetSiblingDevices(configSelectedNode, parentItemData, out LList<ScannedDevice> cliSiblingDevices))
                return;

            int curIndex = cliSiblingDevices.FindIndex(d => d.Equals(itemData));
            up = CanMoveUp(curIndex, parentItemData, out _, out _);
            down = CanMoveDown(curIndex, parentItemData, cliSiblingDevices, out _, out _);
        }

        /// <summary>
        /// Three outcomes. A first device under a junction can move only if the junction is not the
        /// first explicit connector, and then returns the ordered connector list and its own
        /// connector's index. Any other non-first device returns null and the previous sibling's
        /// index. Everything else is refused.
        /// </summary>
        private Boolean CanMoveUp(Int32 curIndex, IScannedDevice parentItemData, out List<IScannedDevice> scannedDevices, out Int32 index)
        {
            scannedDevices = new List<IScannedDevice>();
            index = -1;
            if (IsFirstDevice(curIndex) && IsUnderJunctionConnector(parentItemData, out ScannedJunctionEx scannedJunctionEx))
            {
                if (IsUnderFirstConnector(scannedJunctionEx, out List<IScannedDevice> junctionConnectors, out int explicitConnectorIdx))
                {
                    return false;
                }
                else
                {
                    scannedDevices = junctionConnectors;
                    index = explicitConnectorIdx;
                    return true;
                }
            }
            else if (!IsFirstDevice(curIndex))
            {
                scannedDevices = null;
                index = curIndex - 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of `CanMoveUp` for the last position. `brotherDevices` must be the same sorted
        /// list the index was taken from, or the last-device check compares against the wrong
        /// count.
        /// </summary>
        private Boolean CanMoveDown(Int32 curIndex, IScannedDevice parentItemData, LList<ScannedDevice> brotherDevices, out List<IScannedDevice> scannedDevices, out Int32 index)
        {
            scannedDevices = new List<IScannedDevice>();
            index = -1;
            if (IsLastDevice(curIndex, brotherDevices) && IsUnderJunctionConnector(parentItemData, out ScannedJunctionEx scannedJunctionEx))
            {
                if (IsUnderLastConnector(scannedJunctionEx, out List<IScannedDevice> junctionConnectors, out int explicitConnectorIdx))
                {
                    return false;
                }
                else
                {
                    scannedDevices = junctionConnectors;
                    index = explicitConnectorIdx;
                    return true;
                }
            }
            else if (!IsLastDevice(curIndex, brotherDevices))
            {
                scannedDevices = null;
                index = curIndex + 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves `itemData` from the connector at `explicitConnectorIdx` into the neighbouring
        /// connector at `explicitConnectorIdx` + `offset`. Moving up appends it to the target's
        /// end; moving down inserts it at the front. Its connector ID and parent are then updated,
        /// and it is removed from the old connector. Out-of-range targets, a zero offset or null
        /// inputs change nothing.
        /// </summary>
        private static void SwapExplicitConnector(ScannedDevice itemData, List<IScannedDevice> junctionConnectors, Int32 explicitConnectorIdx, Int32 offset)
        {
            if (itemData == null || junctionConnectors == null || offset == 0) return;

            if (junctionConnectors.Count == 0 || explicitConnectorIdx + offset < 0 || explicitConnectorIdx + offset >= junctionConnectors.Count)
                return;

            IList<IScannedDevice> subDevices = junctionConnectors[explicitConnectorIdx + offset].GetSubDevices();

            // Going up, the device gets the index after the target's last sub-device; going down,
            // or into an empty connector, it gets 0. For example, if the target's sub-devices have
            // indexes 0 and 1, the device gets 2.
            itemData.iIndex = subDevices.Count > 0 && offset < 0 ? subDevices[subDevices.Count - 1].Index + 1 : 0;
            if (offset < 0)
            {
                junctionConnectors[explicitConnectorIdx + offset].AddSubDevice(itemData);
            }
            else
            {
                // Inserting at the front means each existing sub-device of the target shifts one
                // place down. For example, indexes 0 and 1 become 1 and 2, and the moved device
                // takes 0.
                foreach (ScannedDevice subD in (junctionConnectors[explicitConnectorIdx + offset] as ScannedJunctionEx).subDevices)
                {
                    subD.iIndex += 1;
                }
                (junctionConnectors[explicitConnectorIdx + offset] as ScannedJunctionEx).subDevices.Insert(0, itemData);
            }

            if (itemData is ScannedDeviceEx scannedDeviceEx)
            {
                scannedDeviceEx.ExplicitConnectorID = junctionConnectors[explicitConnectorIdx + offset].ExplicitConnectorID;
                scannedDeviceEx.ParentScannedDevice = junctionConnectors[explicitConnectorIdx + offset] as ScannedDeviceEx;
            }
            (junctionConnectors[explicitConnectorIdx] as ScannedDevice).subDevices.Remove(itemData);

            // When moving up, the device left from the front of its old connector, so the
            // remaining sub-devices shift up by one to start again at 0. Moving down took it from
            // the end, so no renumbering is needed.
            if (offset < 0)
            {
                foreach (ScannedDevice subDevice in (junctionConnectors[explicitConnectorIdx] as ScannedDevice).subDevices)
                {
                    subDevice.iIndex -= 1;
                }
            }
        }

        /// <summary>
        /// True when the junction's connector is the one with the highest explicit connector ID.
        /// </summary>
        private Boolean IsUnderLastConnector(ScannedJunctionEx scannedJunctionEx, out List<IScannedDevice> junctionConnectors, out Int32 explicitConnectorIdx)
        {
            GetExplicitConnectors(scannedJunctionEx, out junctionConnectors, out explicitConnectorIdx);
            return explicitConnectorIdx.Equals(junctionConnectors.Count - 1);
        }

        /// <summary>
        /// True when the junction's connector is the one with the lowest explicit connector ID.
        /// </summary>
        private Boolean IsUnderFirstConnector(ScannedJunctionEx scannedJunctionEx, out List<IScannedDevice> junctionConnectors, out Int32 explicitConnectorIdx)
        {
            GetExplicitConnectors(scannedJunctionEx, out junctionConnectors, out explicitConnectorIdx);
            return explicitConnectorIdx.Equals(0);
        }


        /// <summary>
        /// Connectors are the junction parent's sub-devices with a positive explicit connector ID,
        /// ordered by that ID. For example, IDs 3, 1 and 2 order as 1, 2, 3, and a junction with ID
        /// 2 gets index 1. A junction whose ID is missing from the list gets -1.
        /// </summary>
        private static void GetExplicitConnectors(ScannedJunctionEx scannedJunctionEx, out List<IScannedDevice> junctionConnectors, out Int32 explicitConnectorIdx)
        {
            junctionConnectors = scannedJunctionEx.ParentScannedDevice.GetSubDevices()
                                              .ToLList()
                                              .FindAll(d => d.ExplicitConnectorID > 0)
                                              .OrderBy(d => d.ExplicitConnectorID)
                                              .ToList();

            explicitConnectorIdx = junctionConnectors.FindIndex(j => j.ExplicitConnectorID.Equals(scannedJunctionEx.ExplicitConnectorID));
        }

        /// <summary>
        /// Needs a junction that itself has a parent device, because the neighbouring connectors
        /// are looked up among that parent's sub-devices.
        /// </summary>
        private Boolean IsUnderJunctionConnector(IScannedDevice parentItemData, out ScannedJunctionEx scannedJunctionEx)
        {
            scannedJunctionEx = null;
            if (parentItemData is ScannedJunctionEx junctionEx)
            {
                scannedJunctionEx = junctionEx;
                return junctionEx.ParentScannedDevice != null;
            }
            return false;
        }

        /// <summary>
        /// Swaps the two devices' `iIndex` values, then reinserts the moved device at its new
        /// `iIndex`. Position and index agree only if the list's indexes run 0..n-1. For example,
        /// with A, B, C at 0, 1, 2 and target 1 for C, B gets 2, C gets 1 and the order becomes A,
        /// C, B.
        /// </summary>
        private static void SwapDevice(ScannedDevice itemData, LList<ScannedDevice> siblingDevices, int targetIndex)
        {
            Int32 tmpIndex = siblingDevices[targetIndex].iIndex;
            siblingDevices[targetIndex].iIndex = itemData.iIndex;
            itemData.iIndex = tmpIndex;
            siblingDevices.Remove(itemData);
            siblingDevices.Insert(itemData.iIndex, itemData);
        }

        private Boolean IsLastDevice(Int32 curIndex, LList<ScannedDevice> siblingDevices)
        {
            return curIndex == siblingDevices.Count - 1;
        }

        private Boolean IsFirstDevice(Int32 curIndex)
        {
            return curIndex == 0;
        }

        /// <summary>
        /// Top-level siblings are the configured devices with no parent device. Otherwise they are
        /// the parent's sub-devices, but only when that parent is a `ScannedDevice`. The result is
        /// sorted by `iIndex`, and false means there is nothing to move among.
        /// </summary>
        private Boolean TryGetSiblingDevices(ITreeTableNode configSelectedNode, IScannedDevice parentItemData, out LList<ScannedDevice> siblingDevices)
        {
            siblingDevices = new LList<ScannedDevice>();
            if (configSelectedNode.Parent == null)
            {
                siblingDevices = ConfigDevices.FindAll(d => d is ScannedDeviceEx deviceEx && deviceEx.ParentScannedDevice == null);
            }
            else if (parentItemData is ScannedDevice parentDevice)
            {
                siblingDevices = parentDevice.subDevices;
            }
            siblingDevices = siblingDevices.OrderBy(d => d.iIndex).ToLList();
            return siblingDevices.Any();
        }
        #endregion Events Handler

        #region Add and Write
        /// <summary>
        /// Scanned devices are all reset to None. Configured devices keep an Added or Disabled
        /// result, so disable and add markers survive each rebuild.
        /// </summary>
        internal void ResetEquality()
        {
            ResetEquality(AllDevices, true);
            ResetEquality(ConfigDevices);
        }

        /// <summary>
        /// Children are reset before their parent, and every device loses its equality flag,
        /// including those whose result is kept.
        /// </summary>
        private void ResetEquality(LList<ScannedDevice> devices, Boolean ignoreAddDisable = false)
        {
            foreach (ScannedDevice device in devices)
            {
                ResetEquality(device.subDevices, ignoreAddDisable);
                device.bDeviceIsEqual = false;
                if (!ignoreAddDisable)
                {
                    if (device is ScannedDeviceEx deviceEx && (deviceEx.ComparisonResult.HasFlag(Result.Added) || deviceEx.ComparisonResult.HasFlag(Result.Disabled)))
                        continue;
                }
                device.UpdateResult(Result.None);
            }
        }

        internal AutoResolveBtnStatus OnAutoResolveClicked(Object tag)
        {
            AutoResolveBtnStatus statusEnum;
            // The tag must be non-null; text that does not parse falls back to AutoResolve.
            statusEnum = Enum.TryParse(tag.ToString(), out AutoResolveBtnStatus statusParseEnum)
                ? statusParseEnum
                : AutoResolveBtnStatus.AutoResolve;

            if (statusEnum.Equals(AutoResolveBtnStatus.AutoResolve))
            {
                AutoResolveHelper rh = new AutoResolveHelper(this);
                rh.AutoResolve(FilteredDevices, ConfigDevices);
            }
            else
            {
                // Resetting to false skips `OnConfigStructChanged`. `GetActualDeviceConfig`
                // reloads the configured devices, discarding unsaved structural edits.
                ConfigStructChanged = false;
                GetActualDeviceConfig();
            }

            // Both branches end by comparing filtered scanned devices against the configured ones,
            // then clearing equality flags and rebuilding the tables.
            ComparisonHelper ch = new ComparisonHelper(FilteredDevices, ConfigDevices);
            ch.Compare();

            ResetEquality();
            RefreshDeviceList();

            return statusEnum;
        }
        #endregion Add and Write

        private Guid MasterGuid { get; set; }

        /// <summary>
        /// Reports connected only when a host object exists for `MasterGuid` with a non-empty GUID
        /// and the online manager returns an online device for it. A lookup that throws counts as
        /// not connected.
        /// </summary>
        internal Boolean IsGatewayConnected()
        {
            var connected = false;
            var masterObject = ObjectHelper.GetHost(MasterGuid);

            if (masterObject == null || masterObject.ObjectGuid == Guid.Empty)
                return connected;

            try
            {
                if (APEnvironment.OnlineMgr.GetOnlineDevice(masterObject.ObjectGuid) == null)
                    return connected;
            }
            catch
            {
                return connected;
            }
            return true;
        }

        /// <summary>
        /// With the button tag at WriteAlias, this starts a background write run after checking the
        /// gateway. Any other tag, that is Stop, marks the current device as failed, closes the
        /// service and signals the loop to end.
        /// </summary>
        internal WriteAliasBtnStatus OnWriteAliaslicked(DeviceScanForm scanForm, Button btn)
        {
            WriteAliasBtnStatus statusEnum;
            statusEnum = Enum.TryParse(btn.Tag.ToString(), out WriteAliasBtnStatus statusParseEnum)
                ? statusParseEnum
                : WriteAliasBtnStatus.WriteAlias;

            if (statusEnum.Equals(WriteAliasBtnStatus.WriteAlias))
            {
                if (!IsGatewayConnected())
                {
                    MessageBox.Show(Resource.NO_GATEWAY, Resource.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return statusEnum;
                }
                //Change Status
                UpdateWriteAliasButtonStatus(btn, WriteAliasBtnStatus.StopWriteAlias);
                _manualStopEvent.Reset();
                CurrentWriteDevice = null;

                // Runs on a thread-pool thread. Every table repaint and the final report go
                // through `ParametersTree.Invoke` to reach the UI thread.
                Task.Run(() =>
                    {
                        WriteAllAliasToEEPROM(scanForm, btn, _manualStopEvent);
                    });
            }
            else
            {
                ServiceFinished(null);
                _manualStopEvent.Set();
            }

            return statusEnum;
        }

        /// <summary>
        /// The enum itself is stored as the tag; `OnWriteAliaslicked` parses `Tag.ToString()`,
        /// which gives the enum name.
        /// </summary>
        public void UpdateWriteAliasButtonStatus(Control btn, WriteAliasBtnStatus status)
        {
            if (btn == null) return;

            btn.Tag = status;
            btn.Text = EnumHelper.GetEnumDescription(status);
        }

        /// <summary>
        /// Typed delegates so the UI-thread calls can be passed to `Control.Invoke`.
        /// </summary>
        private delegate void RefreshTable();
        private delegate void WriteAliasFinished(DeviceScanForm scanForm, Button btn, Int32 total, Int32 succeeded, Int32 failed, Int32 notWriteCount);

        /// <summary>
        /// Writes devices one at a time. Each device is marked Writing, then the loop waits for the
        /// service callback or watchdog to settle its result before moving on. The `finally` block
        /// always resets the stop event and reports totals on the UI thread, including after a stop
        /// or an early return.
        /// </summary>
        private void WriteAllAliasToEEPROM(DeviceScanForm scanForm, Button btn, ManualResetEvent mre)
        {
            RefreshTable rfDelegate = RefreshDeviceList;

            //Clear
            ClearWriteResult(Devices);
            ClearWriteResult(FilteredDevices);

            // Building the list also marks each selected device as Preparing, so devices never
            // reached stay at Preparing and count as not written.
            LList<ScannedDevice> deviceList = GetWriteDeviceList(FilteredDevices);

            if (deviceList.Count > 0)
            {
                ParametersTree.Invoke(rfDelegate);
            }

            try
            {
                foreach (ScannedDevice device in deviceList)
                {
                    // `WaitOne(1)` returns true once Stop has signalled the event, ending the run
                    // before the next device.
                    if (mre.WaitOne(1))
                    {
                        return;
                    }

                    if (device is ScannedDeviceEx scannedDevice)
                    {
                        CurrentWriteDevice = scannedDevice;
                        //Update status to writing
                        scannedDevice.UpdateWriteAliasResult(WriteAliasResult.Writing);

                        //Update (painting) will be terminated once his command is finished.
                        ParametersTree.Invoke(rfDelegate);

                        // A request that cannot even be started aborts the remaining devices; the
                        // `finally` block still reports the counts.
                        if (false == WriteAliasToEEPROM(MasterGuid, scannedDevice))
                        {
                            return;
                        }

                        // Polls roughly every millisecond until the result leaves Writing or Stop
                        // is signalled. Succeeded, Preparing and None break out at once; Failed
                        // pauses three seconds first.
                        while (false == mre.WaitOne(1))
                        {
                            WriteAliasResult status = scannedDevice.GetWriteAliasResult();
                            if (status == WriteAliasResult.Writing)
                            {
                                Thread.Sleep(1);
                                continue;
                            }
                            else if (status == WriteAliasResult.Failed)
                            {
                                Thread.Sleep(3000);
                            }
                            break;
                        }
                        ParametersTree.Invoke(rfDelegate);
                    }
                }
            }
            finally
            {
                // Resetting here re-arms the event for the next run, whether the loop ended
                // normally, by stop or by an early return.
                mre.Reset();
                WriteAliasFinished eventhandler = WriteAliasDone;
                GetDeviceCountsAfterWrite(deviceList, out int totalDevicesToWrite, out int succeededCount, out int failedCount, out int notWriteCount);
                ParametersTree.Invoke(eventhandler, scanForm, btn, totalDevicesToWrite, succeededCount, failedCount, notWriteCount);
            }
        }

        /// <summary>
        /// Created on first access and kept, so the getter never returns null.
        /// </summary>
        protected ETCServicesWrapper ETCService
        {
            get
            {
                return _etcService ?? (_etcService = new ETCServicesWrapper());
            }
        }

        /// <summary>
        /// Returns false only when a request could not be started or threw; the caller then stops
        /// the whole run. A null device or missing parameters return true, so the run moves on to
        /// the next device.
        /// </summary>
        private Boolean WriteAliasToEEPROM(Guid masterGuid, ScannedDeviceEx device)
        {
            if (device == null) return true;

            DeviceScanAdditionalParametersEx aliasAddress = device.AdditionalParams.Find(n => String.Equals(Resource.ALIASADDRESS_NEW, n.stColumnName, StringComparison.Ordinal)) as DeviceScanAdditionalParametersEx;
            // The station address parameter is found by its numeric parameter ID rather than by
            // column name.
            DeviceScanAdditionalParametersEx address = device.AdditionalParams.Find(n => n.lParameterID == 1074855937) as DeviceScanAdditionalParametersEx;
            DeviceScanAdditionalParametersEx writeResult = device.AdditionalParams.Find(n => String.Equals(Resource.WRITE_RESULT, n.stColumnName, StringComparison.Ordinal)) as DeviceScanAdditionalParametersEx;

            // A device lacking any of the three parameters is set back to Preparing, so it is
            // counted as not written.
            if (aliasAddress == null || address == null || writeResult == null)
            {
                device.UpdateWriteAliasResult(WriteAliasResult.Preparing);
                return true;
            }
            try
            {
                // Both values must parse as 16-bit unsigned numbers. If either does not parse,
                // nothing is sent, true is returned, and the status is set back to Preparing, so the device
                // is counted as not written.
                if (ushort.TryParse(aliasAddress.stValue, out UInt16 newAlias) &&
                    ushort.TryParse(address.stValue, out UInt16 stationAddress))
                {
                    device.UpdateWriteAliasResult(WriteAliasResult.Writing);
                    ETCService.MasterGuid = masterGuid;
                    ETCService.SlaveAddress = stationAddress;
                    var request = new ETCAliasAddressCommand(newAlias, true);

                    // `ServiceFinished` is the completion callback and sets the final result for
                    // `CurrentWriteDevice`.
                    if (false == ETCService.SendAliasAddressService(request, ServiceFinished))
                    {
                        device.UpdateWriteAliasResult(WriteAliasResult.Failed);
                        ETCService.CloseService();
                        return false;
                    }

                    // A 10 second one-shot watchdog; if no callback stops it first,
                    // `Watchdog_Tick` reports the write as failed.
                    _watchdogTimer = new System.Timers.Timer(10000);
                    _watchdogTimer.AutoReset = false;
                    _watchdogTimer.Elapsed += Watchdog_Tick;
                    _watchdogTimer.Start();
                }
                else
                {
                    device.UpdateWriteAliasResult(WriteAliasResult.Preparing);
                }
            }
            catch
            {
                device.UpdateWriteAliasResult(WriteAliasResult.Failed);
                ETCService.CloseService();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raised on a thread-pool thread by `System.Timers.Timer`. It detaches itself and finishes
        /// the service with a null result, which marks the current device as failed.
        /// </summary>
        private void Watchdog_Tick(object sender, EventArgs e)
        {
            if (sender is System.Timers.Timer timer)
            {
                timer.Stop();
                timer.Elapsed -= Watchdog_Tick;
                ServiceFinished(null);
            }
        }

        /// <summary>
        /// Shared end point for the service callback, the watchdog and the Stop button. Only a
        /// non-null result whose `AsyncState` is an `IETCOnlineService` counts as success; a null
        /// result, as passed by the watchdog and Stop, marks the current device as failed. The
        /// service is closed in every case.
        /// </summary>
        private void ServiceFinished(IAsyncResult result)
        {
            _watchdogTimer?.Stop();
            _watchdogTimer = null;

            if ((result != null) &&
                (result.AsyncState is IETCOnlineService))
            {
                CurrentWriteDevice?.UpdateWriteAliasResult(WriteAliasResult.Succeeded);
            }
            else
            {
                CurrentWriteDevice?.UpdateWriteAliasResult(WriteAliasResult.Failed);
            }
            ETCService?.CloseService();
        }

        private static void GetDeviceCountsAfterWrite(LList<ScannedDevice> deviceList, out int totalDevicesToWrite, out int succeededCount, out int failedCount, out int notWriteCount)
        {
            totalDevicesToWrite = deviceList.Count;
            succeededCount = GetWriteDeviceCountByResult(deviceList, WriteAliasResult.Succeeded);
            failedCount = GetWriteDeviceCountByResult(deviceList, WriteAliasResult.Failed);
            notWriteCount = totalDevicesToWrite - succeededCount - failedCount;
        }

        /// <summary>
        /// Reads the write result from each device's `OriginDevices` parameters. A device without a
        /// Write Result column matches no expected value, so it falls into the not-written count.
        /// </summary>
        private static int GetWriteDeviceCountByResult(LList<ScannedDevice> deviceList, WriteAliasResult expected)
        {
            return deviceList.Count(d =>
            {
                if (!(d.OriginDevices.AdditionalParams.Find(n => String.Equals(n.stColumnName, Resource.WRITE_RESULT, StringComparison.Ordinal)) is DeviceScanAdditionalParametersEx writeResult))
                {
                    return false;
                }

                return writeResult.WriteAliasResult == expected;
            });
        }

        /// <summary>
        /// Runs on the UI thread through `Invoke`. It restores the button, repaints, shows the
        /// totals and re-enables the form's controls.
        /// </summary>
        private void WriteAliasDone(DeviceScanForm scanForm, Button btn, Int32 total, Int32 succeeded, Int32 failed, Int32 notWriteCount)
        {
            UpdateWriteAliasButtonStatus(btn, WriteAliasBtnStatus.WriteAlias);
            RefreshDeviceList();

            MessageBox.Show(string.Format(Resource.MESSAGE_WRITE_EEPROM, total, succeeded, failed, notWriteCount), Resource.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);

            DeviceScanFormPatch.RestoreAllControl(scanForm);
        }

        /// <summary>
        /// Depth-first, with each device that needs a write listed before the ones found in its
        /// subtree. Every listed device is marked Preparing.
        /// </summary>
        private LList<ScannedDevice> GetWriteDeviceList(LList<ScannedDevice> devices)
        {
            LList<ScannedDevice> writeDeviceList = new LList<ScannedDevice>();

            foreach (var d in devices)
            {
                if (d.IfNeedWriteAlias())
                {
                    d.UpdateWriteAliasResult(WriteAliasResult.Preparing);
                    writeDeviceList.Add(d);
                }

                foreach (var subD in GetWriteDeviceList(d.subDevices))
                {
                    subD.UpdateWriteAliasResult(WriteAliasResult.Preparing);
                    writeDeviceList.Add(subD);
                }
            }

            return writeDeviceList;
        }

        /// <summary>
        /// Recursively sets every device's write result to None before a run.
        /// </summary>
        private void ClearWriteResult(LList<ScannedDevice> devices)
        {
            foreach (var d in devices)
            {
                d.UpdateWriteAliasResult(WriteAliasResult.None);

                ClearWriteResult(d.subDevices);
            }
        }

        /// <summary>
        /// Switches the auto-resolve button to its Reset state; `OnAutoResolveClicked` reads that
        /// tag to reload the configuration instead of resolving.
        /// </summary>
        private void OnConfigStructChanged()
        {
            AutoResolveBtn.Tag = AutoResolveBtnStatus.Reset;
            AutoResolveBtn.Text = EnumHelper.GetEnumDescription(AutoResolveBtnStatus.Reset);
        }

        /// <summary>
        /// Collects the project's devices under the root device, sorts them with `ScanComparer` and
        /// merges them into the configured list. Without a root device or its meta object nothing
        /// happens.
        /// </summary>
        internal void OnBtCopyProjectClicked()
        {
            if (RootDevice == null || RootDevice.MetaObject == null) return;

            LList<ScannedDevice> copyDevices = new LList<ScannedDevice>();
            GetSubObjectsPatch.GetSubObjects(this, RootDevice.MetaObject, copyDevices, true, -1, -1, null);
            copyDevices.Sort(new ScanComparer());

            ComparisonHelper cmpHelper = new ComparisonHelper(ConfigDevices, copyDevices, true);
            cmpHelper.MergeWithProjectTree(ConfigDevices, APEnvironment.MemStreamHelper);
        }

        #region TreeTable
        /// <summary>
        /// Clears highlighting in the table that raised the event, then highlights in the other
        /// table every device sharing the selected device's matched GUID.
        /// </summary>
        private void TreeTableSelectionChanged(Object sender, EventArgs e)
        {
            if (!(sender is TreeTableView treeTableView)) return;

            TreeTableView anchorTableView = treeTableView == ParametersTree ? TreeConfiguredDevices : ParametersTree;

            ITreeTableNode currentNode = treeTableView == ParametersTree ? GetSelectedNode() : GetConfigSelectedNode();

            if (currentNode == null) return;

            ScannedDevice device = DeviceScanNodeEx.GetItemData(currentNode);

            if (device != null)
            {
                RefreshTableViewHighlight(treeTableView, Guid.Empty);

                if (!(DeviceScanNodeEx.GetItemData(currentNode) is ScannedDeviceEx currentDevice))
                    return;

                Guid matchedGuid = currentDevice.GetMatchedGuid();
                RefreshTableViewHighlight(anchorTableView, matchedGuid);
            }
        }

        /// <summary>
        /// Redraws are batched between `BeginUpdate` and `EndUpdate`, and the `finally` block
        /// guarantees `EndUpdate` even if a draw throws.
        /// </summary>
        private void RefreshTableViewHighlight(TreeTableView tableView, Guid matchGuid)
        {
            try
            {
                tableView.BeginUpdate();

                using (Graphics graphics = tableView.CreateGraphics())
                {
                    RefreshHighlight(tableView, tableView.Nodes, matchGuid, graphics);
                    tableView.Update();
                }
            }
            finally
            {
                tableView.EndUpdate();
            }
        }

        /// <summary>
        /// Recursive over the view nodes. An empty GUID clears every highlight. Matching rows are
        /// scrolled into view, and each row is repainted by calling the view's private cell drawing
        /// method with the shared `Graphics`.
        /// </summary>
        private void RefreshHighlight(TreeTableView tableView, TreeTableViewNodeCollection nodes, Guid guid, Graphics graphics)
        {
            foreach (TreeTableViewNode treeTableViewNode in nodes)
            {
                if (treeTableViewNode.GetNodeCount(false) > 0)
                    RefreshHighlight(tableView, treeTableViewNode.Nodes, guid, graphics);

                ScannedDeviceEx device = DeviceScanNodeEx.GetItemData(tableView.GetModelNode(treeTableViewNode));
                if (device != null)
                {
                    device.Highlight = !guid.Equals(Guid.Empty) && device.GetMatchedGuid().Equals(guid);

                    if (device.Highlight)
                        treeTableViewNode.EnsureVisible(0);

                    Reflection.InvokePrivateMethod(tableView, "DrawNodeCells", new object[] { graphics, treeTableViewNode });
                }
            }
        }

        /// <summary>
        /// Passing an empty GUID clears highlighting in both tables when either one loses focus.
        /// </summary>
        private void TreeLostFocus(object sender, EventArgs e)
        {
            RefreshTableViewHighlight(ParametersTree, Guid.Empty);
            RefreshTableViewHighlight(TreeConfiguredDevices, Guid.Empty);
        }
        #endregion

        #region Refresh Tables

        /// <summary>
        /// Forces both tables to repaint inside an update batch.
        /// </summary>
        internal void RefreshTables()
        {
            RefreshTableView(ParametersTree);
            RefreshTableView(TreeConfiguredDevices);
        }

        private static void RefreshTableView(TreeTableView tableView)
        {
            try
            {
                tableView.BeginUpdate();
                tableView.Update();
            }
            finally
            {
                tableView.EndUpdate();
            }
        }
        #endregion Refresh

        #region TreeTables Editor
        /// <summary>
        /// The edit is cancelled first so the view never commits the typed text itself; the
        /// column's validator, if one exists, gets the event to handle. Non-string values and edits
        /// ended by clicking Close are dropped.
        /// </summary>
        private void TreeConfiguredDevicesAfterEdit(Object sender, TreeTableViewEditEventArgs e)
        {
            e.Cancel = true;

            if (!(e.Value is String))
            {
                return;
            }

            if (IsButtonCloseFocused())
            {
                return;
            }


            if (TreeTableEditorValidatorFactory.TryCreateValidator(_treeConfiguredDevices.GetColumnNameByIndex(e.ColumnIndex), out ITreeTableEditorValidator validator))
            {
                validator.Validate(this, e);
            }
        }

        /// <summary>
        /// An accepted edit on the configured side invalidates earlier comparison results, so
        /// equality is cleared and the tables rebuilt.
        /// </summary>
        private void TreeConfiguredDevicesAfterEditAccepted(Object sender, TreeTableViewEditEventArgs e)
        {
            ResetEquality();
            RefreshDeviceList();
        }

        /// <summary>
        /// Edits in the scanned table only affect whether the assign-address button is enabled.
        /// </summary>
        private void ParameterTreeDevicesAfterEditAccepted(Object sender, TreeTableViewEditEventArgs e)
        {
            UpdateButtonsPatch.UpdateAssignAddressButton(this);
        }

        /// <summary>
        /// Saves the table's current column widths under the view's name each time one changes.
        /// </summary>
        private void TreeTableColumnWidthChanged(Object sender, EventArgs e)
        {
            if (!(sender is TreeTableView treeTableView))
            {
                return;
            }
            ScanColWidthOptionsHelper.SaveColumnsWidth(treeTableView.Name, treeTableView.Columns2);
            return;
        }

        /// <summary>
        /// Restores saved widths inside an update batch; `EndUpdate` runs even if restoring throws.
        /// </summary>
        private void ReSizeTreeTableColumnWidth(TreeTableView treeTableView)
        {
            try
            {
                treeTableView.BeginUpdate();
                ScanColWidthOptionsHelper.ReSizeColumnsWidth(treeTableView.Name, treeTableView.Columns2);
            }
            finally
            {
                treeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// Unsubscribing first makes repeated calls attach each handler only once.
        /// </summary>
        internal void SubscribeColumnWidthChangedEvents()
        {
            UnSubscribeColumnWidthChangedEvents();
            ParametersTree.ColumnWidthChanged += TreeTableColumnWidthChanged;
            TreeConfiguredDevices.ColumnWidthChanged += TreeTableColumnWidthChanged;
        }

        internal void UnSubscribeColumnWidthChangedEvents()
        {
            ParametersTree.ColumnWidthChanged -= TreeTableColumnWidthChanged;
            TreeConfiguredDevices.ColumnWidthChanged -= TreeTableColumnWidthChanged;
        }

        internal void ReSizeTreeTablesColumnWidth()
        {
            ReSizeTreeTableColumnWidth(_parametersTree);
            ReSizeTreeTableColumnWidth(_treeConfiguredDevices);
        }

        /// <summary>
        /// Uses the first selected project node only and returns true if any application under its
        /// root controller is logged in. No selection gives false.
        /// </summary>
        private static Boolean IsControllerAppLoggedIn()
        {
            ISVNode[] nodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
            if (nodes.Length > 0)
            {
                ISVNode node = nodes[0];
                Guid rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(node.ObjectGuid, node.ProjectHandle);
                foreach (IPSNode app in APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(-1, rootControllerGuid))
                {
                    IOnlineApplication application = APEnvironment.OnlineManager.GetApplication(app.ObjectGuid);
                    if (application != null && application.IsLoggedIn)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the hosting form's private Close button to tell whether focus moved there, so
        /// edits are not validated when the dialog is being closed.
        /// </summary>
        internal Boolean IsButtonCloseFocused()
        {
            if (Parent is DeviceScanForm deviceScanForm)
            {
                if (Reflection.GetPrivateFieldValue(deviceScanForm, "_btClose") is Button btClose && btClose.Focused)
                {
                    return true;
                }
            }

            return false;
        }

        private CheckBox CreateIgnoreUnknownDevices()
        {
            CheckBox ignoreUnknownDevices = new CheckBox
            {
                Name = "_ignoreUnknownDevices",
                AutoSize = true,
                UseVisualStyleBackColor = true,
            };

            ignoreUnknownDevices.CheckedChanged += IgnoreUnknownDevicesCheckedChanged;
            ignoreUnknownDevices.Text = Resource.CBX_CAPTION_IGNORE_UNKNOWN_DEVICES;
            // Visibility is decided once, from the missing device descriptions known at
            // construction.
            ignoreUnknownDevices.Visible = MissingDevDesc.Count > 0;
            ignoreUnknownDevices.Checked = false;
            return ignoreUnknownDevices;
        }

        private void IgnoreUnknownDevicesCheckedChanged(object sender, EventArgs e)
        {
            // Toggles the shared flag instead of reading `Checked`; this relies on both starting
            // off in the constructor. Equality is then reset, the tables rebuilt, and auto-resolve
            // enabled per `CanAutoResolve`.
            Utilities.IgnoreUnknownDevices = !Utilities.IgnoreUnknownDevices;

            ResetEquality();// reset to None for any missing device 
            RefreshDeviceList();
            AutoResolveBtn.Enabled = CanAutoResolve();
        }

        #endregion
        #region Interface Implementation

        /// <summary>
        /// Virtual, so a subclass can supply another object helper to `IsGatewayConnected`.
        /// </summary>
        protected virtual IObjectHelper ObjectHelper
        {
            get
            {
                return APEnvironment.ObjectHelper;
            }
        }

        /// <summary>
        /// This and the following accessors look up base-class private fields by name on every
        /// access. If the lookup yields something of another type, the `as` cast returns null.
        /// </summary>
        internal AbstractTreeTableModel ConfiguredModel
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_configuredModel") as AbstractTreeTableModel;
            }
        }

        internal LList<ScannedDevice> AllDevices
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_allDevices") as LList<ScannedDevice>;
            }
        }

        internal AbstractTreeTableModel ScannedModel
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_model") as AbstractTreeTableModel;
            }
        }

        /// <summary>
        /// The tree views are read directly from base fields rather than by name lookup.
        /// </summary>
        internal TreeTableView ParametersTree
        {
            get
            {
                return this._parametersTree;
            }
        }

        internal TreeTableView TreeConfiguredDevices
        {
            get
            {
                return this._treeConfiguredDevices;
            }
        }

        /// <summary>
        /// Returns the base method's result untyped; callers cast it to `ITreeTableNode`.
        /// </summary>
        internal object ConfigSelectedNode
        {
            get
            {
                return Utilities.InvokeScanControlPrivateMethod(this, "GetConfigSelectedNode");
            }
        }

        /// <summary>
        /// The setter writes back into the base control's private field, so the base code sees the
        /// replaced list.
        /// </summary>
        public LList<ScannedDevice> FilteredDevices
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_filteredDevices") as LList<ScannedDevice>;
            }
            set
            {
                Utilities.SetScanControlPrivateFieldValue(this, "_filteredDevices", value);
            }
        }

        internal GroupBox GroupBox
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "groupBox3") as GroupBox;
            }
        }

        internal Button BtDelete
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_btDelete") as Button;
            }
        }

        internal Button BtCopyAll
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_btCopyAll") as Button;
            }
        }

        internal Button BtCopyAfter
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_btCopyAfter") as Button;
            }
        }

        internal Button BtCopyBefore
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_btCopyBefore") as Button;
            }
        }

        internal Button BtChangeTo
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "_btChangeTo") as Button;
            }
        }

        internal CheckBox CheckNotInProject
        {
            get
            {
                return Utilities.GetScanControlPrivateProperty(this, "CheckNotInProject") as CheckBox;
            }
        }


        internal ToolTip Tooltip
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "toolTip1") as ToolTip;
            }
        }

        internal TableLayoutPanel TableLayoutPanel2
        {
            get
            {
                return Utilities.GetScanControlPrivateFieldValue(this, "tableLayoutPanel2") as TableLayoutPanel;
            }
        }

        // Porting of non virtual protectd methods, in order to make it visible, and be able to recycle with event handlers
        public Boolean CreateUniqueDeviceNameEx(IScannedDevice deviceToChange, LList<String> liNames)
        {
            // A null result from the base method, or one that is not a boolean, is reported as
            // false.
            var ret = Utilities.InvokeScanControlNonUniquePrivateMethod(this, "CreateUniqueDeviceName", deviceToChange, liNames) as object;
            return ret != null && (Boolean)ret;
        }

        internal void ApplySubDeviceFilterEx(LList<ScannedDevice> destList, LList<ScannedDevice> srcList, LList<ScannedDevice> configList, Boolean bIsSubDevice = false)
        {
            Utilities.InvokeScanControlPrivateMethod(this, "ApplySubDeviceFilter", destList, srcList, configList, bIsSubDevice);
        }

        /// <summary>
        /// After the base rebuild, both trees are expanded fully.
        /// </summary>
        internal void RebuildDeviceTableEx()
        {
            Utilities.InvokeScanControlPrivateMethod(this, "RebuildDeviceTable");
            _parametersTree.ExpandAll();
            TreeConfiguredDevices.ExpandAll();
        }

        internal void ChangeConfigDevice(LList<ScannedDevice> devices, ScannedDevice deviceToChange, ScannedDevice newDevice, ConfigChange action)
        {
            Utilities.InvokeScanControlPrivateMethod(this, "ChangeConfigDevice", devices, deviceToChange, newDevice, action);
        }

        internal ITreeTableNode GetSelectedNode()
        {
            return Utilities.InvokeScanControlPrivateMethod(this, "GetSelectedNode") as ITreeTableNode;
        }

        internal ITreeTableNode GetConfigSelectedNode()
        {
            return Utilities.InvokeScanControlPrivateMethod(this, "GetConfigSelectedNode") as ITreeTableNode;
        }

        /// <summary>
        /// The base result is unboxed directly, so the base method must return a boolean.
        /// </summary>
        internal Boolean CheckInsert(ScannedDevice left, ScannedDevice right, ConnectorRole role)
        {
            return (Boolean)Utilities.InvokeScanControlNonUniquePrivateMethod(this, "CheckInsert", left, right, role);
        }

        /// <summary>
        /// `MoveDevice` uses MOVEUP and MOVEDOWN; `ChangeConfigDevice` forwards whichever value it
        /// gets to the base method.
        /// </summary>
        internal enum ConfigChange
        {
            REMOVE = 1,
            ADDAFTER = 2,
            ADDBEFORE = 3,
            ADDUNDER = 4,
            ADDATBEGIN = 5,
            ADDATEND = 6,
            MOVEUP = 7,
            MOVEDOWN = 8,
        }

        /// <summary>
        /// Forwards to the base handler; the constructor calls it once with null arguments.
        /// </summary>
        internal void CheckNotInProject_CheckedChanged(Object sender, EventArgs e)
        {
            Utilities.InvokeScanControlPrivateMethod(this, "checkNotInProject_CheckedChanged", sender, e);
        }

        internal Boolean CheckDeviceInConfig(LList<ScannedDevice> devices, ScannedDevice searchDevice)
        {
            return (Boolean)Utilities.InvokeScanControlPrivateMethod(this, "CheckDeviceInConfig", devices, searchDevice);
        }

        public void CollectNames(LList<ScannedDevice> devices, ScannedDevice deviceToIgnore, LList<String> liNames)
        {
            Utilities.InvokeScanControlPrivateMethod(this, "CollectNames", devices, deviceToIgnore, liNames);
        }

        internal void SelectNodes(ITreeTableNode node, TreeTableViewNode viewNode, TreeTableView tableView)
        {
            Utilities.InvokeScanControlPrivateMethod(this, "SelectNodes", node, viewNode, tableView);
        }

        /// <summary>
        /// Explicit interface member exposing the base control's configured device list to
        /// `IScanControlEx` callers.
        /// </summary>
        LList<ScannedDevice> IScanControlEx.ConfigDevices
        {
            get
            {
                return base.ConfigDevices;
            }
        }
        #endregion Porting Non Virtual Protected Methods
    }
}
