// Stand-in of the host (IDE core) type ScanControl: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// The body of the scan dialog: on the left the devices found by the scan (<see cref="Devices"/>, shown filtered in
    /// <see cref="_parametersTree"/>), on the right the devices as they shall be in the project (<see cref="ConfigDevices"/>, read from
    /// the project by <see cref="GetActualDeviceConfig"/>, shown in <see cref="_treeConfiguredDevices"/>), and between them the buttons
    /// that copy scanned devices into that configuration or delete devices from it.
    /// </summary>
    public class ScanControl : UserControl
    {
        /// <summary>What <see cref="ChangeConfigDevice"/> does; the action is passed as its number (callers keep their own copy of the names).</summary>
        enum ConfigChange
        {
            REMOVE = 1,
            ADDAFTER = 2,
            ADDBEFORE = 3,
            ADDUNDER = 4,
            ADDATBEGIN = 5,
            ADDATEND = 6,
        }

        public TreeTableView _parametersTree;
        public TreeTableView _treeConfiguredDevices;
        GroupBox groupBox3;
        Button _btCopyAll;
        Button _btCopyAfter;
        Button _btCopyBefore;
        Button _btChangeTo;
        Button _btDelete;
        CheckBox _checkNotInProject;
        ToolTip toolTip1;
        TableLayoutPanel tableLayoutPanel2;
        FlowLayoutPanel _factoryControls;

        AbstractTreeTableModel _model = new DeviceScanModel();
        AbstractTreeTableModel _configuredModel = new DeviceScanModel();
        LList<ScannedDevice> _allDevices = new LList<ScannedDevice>();
        LList<ScannedDevice> _filteredDevices = new LList<ScannedDevice>();
        IDeviceScannerFactory _scanFactory;

        public ScanControl()
        {
            InitializeComponent();
            _parametersTree.Model = _model;
            _treeConfiguredDevices.Model = _configuredModel;
        }

        #region Properties

        /// <summary>Whether more than one scanned device can be selected (and copied at once).</summary>
        public bool MultiSelect
        {
            get { return _parametersTree.MultiSelect; }
            set { _parametersTree.MultiSelect = value; }
        }

        /// <summary>The device whose network is scanned (the devices of the project are read below it).</summary>
        public IDeviceObject RootDevice { get; set; }

        /// <summary>What the buttons act on.</summary>
        public ScanDialogModel ViewModel { get; set; } = new ScanDialogModel();

        /// <summary>The scanner of the dialog: its further controls are shown below the trees.</summary>
        public IDeviceScannerFactory ScanFactory
        {
            get { return _scanFactory; }
            set
            {
                _scanFactory = value;
                _factoryControls.Controls.Clear();
                List<Control> controls = value?.GetAdditionalControls(ScanType);
                if (controls != null)
                {
                    foreach (Control control in controls)
                    {
                        control.MouseClick += control_MouseClick;
                        _factoryControls.Controls.Add(control);
                    }
                }
            }
        }

        /// <summary>The module type of the connector that is scanned.</summary>
        public int ScanType { get; set; }

        /// <summary>The devices found by the last scan; setting them shows them (filtered) and compares them with the configuration.</summary>
        public LList<ScannedDevice> ScannedDevices
        {
            get { return _allDevices; }
            set
            {
                _allDevices = value ?? new LList<ScannedDevice>();
                ApplyFilter();
                UpdateButtons();
            }
        }

        /// <summary>The devices found by the last scan.</summary>
        public LList<ScannedDevice> Devices
        {
            get { return _allDevices; }
        }

        /// <summary>The devices as they shall be in the project below <see cref="RootDevice"/>.</summary>
        public LList<ScannedDevice> ConfigDevices { get; } = new LList<ScannedDevice>();

        /// <summary>The scanned devices no device description is installed for (found by <see cref="RefreshDeviceList"/>).</summary>
        public LList<ScannedDevice> MissingDevDesc { get; private set; } = new LList<ScannedDevice>();

        /// <summary>Whether the configuration differs from the project (since it was last read from it).</summary>
        public bool ConfigChanged { get; set; }

        /// <summary>Checked: the scanned devices that are not in the project are shown too; else only those that are.</summary>
        CheckBox CheckNotInProject
        {
            get { return _checkNotInProject; }
        }

        #endregion

        #region Reading the project and comparing

        /// <summary>Reads the devices below <see cref="RootDevice"/> from the project as the configuration, and shows both lists anew.</summary>
        public void GetActualDeviceConfig()
        {
            ConfigDevices.Clear();
            IMetaObject metaObject = RootDevice?.MetaObject;
            if (metaObject != null)
            {
                IMetaObject toRead = SystemInstances.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid);
                GetSubObjects(toRead, ConfigDevices, true, -1, -1);
            }
            ConfigChanged = false;
            ResetEquality(ConfigDevices);
            RefreshDeviceList();
        }

        /// <summary>Adds a device for each device object (and explicit connector) below the object to the list, with the devices below it.</summary>
        void GetSubObjects(IMetaObject metaobject, LList<ScannedDevice> subList, bool bEmptySlots, int iExplicitConnectorId, int iExplicitIndex)
        {
            foreach (Guid subGuid in metaobject.SubObjectGuids)
            {
                IMetaObject subObject = SystemInstances.ObjectMgr.GetObjectToRead(metaobject.ProjectHandle, subGuid);
                if (subObject == null)
                    continue;
                var device = new ScannedDevice { guidConfig = subGuid, iIndex = subObject.Index, DeviceName = subObject.Name, bShowDifferencesActive = true };
                if (subObject.Object is IExplicitConnector connector)
                {
                    device.DeviceType = string.Empty;
                    device.iExplicitConnectorID = connector.ConnectorId;
                    device.DeviceName = connector.VisibleInterfaceName;
                    subList.Add(device);
                    GetSubObjects(subObject, device.subDevices, bEmptySlots, connector.ConnectorId, subObject.Index);
                }
                else if (subObject.Object is IDeviceObject deviceObject)
                {
                    if (!bEmptySlots && deviceObject.DeviceIdentification.Type == 0)
                        continue;
                    device.iDeviceType = deviceObject.DeviceIdentification.Type;
                    device.DeviceID = deviceObject.DeviceIdentification.Id;
                    device.DeviceType = deviceObject.DeviceInfo?.Name;
                    device.iExplicitConnectorID = iExplicitConnectorId;
                    device.iExplicitIndex = iExplicitIndex >= 0 ? iExplicitIndex : subObject.Index;
                    IDeviceDescription description = DeviceRepository?.GetDevice(deviceObject.DeviceIdentification);
                    device.SetDeviceDescriptions(description == null ? null : new[] { description });
                    subList.Add(device);
                    GetSubObjects(subObject, device.subDevices, bEmptySlots, -1, -1);
                }
            }
        }

        /// <summary>The device repository: the system instance, else the first plug-in that is one (as the injection finds it).</summary>
        internal static IDeviceRepository DeviceRepository
        {
            get
            {
                IDeviceRepository repository = ComponentManager.Singleton.TryGetSystemInstance<IDeviceRepository>();
                if (repository != null)
                    return repository;
                foreach (Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceRepository).FullName))
                    return ComponentManager.Singleton.CreateInstance(typeGuid) as IDeviceRepository;
                return null;
            }
        }

        /// <summary>Looks up the descriptions of the scanned devices that have none yet (by type and id in the device repository).</summary>
        public void CheckForMultipleDevices()
        {
            CheckForMultipleDevices(_allDevices);
        }

        void CheckForMultipleDevices(LList<ScannedDevice> devices)
        {
            IDeviceRepository repository = DeviceRepository;
            foreach (ScannedDevice device in devices)
            {
                if (device.devsdesc == null && repository != null && !string.IsNullOrEmpty(device.DeviceID))
                {
                    var fitting = repository.GetAllDevices().Cast<IDeviceDescription>()
                        .Where(d => d.DeviceIdentification.Type == device.iDeviceType && string.Equals(d.DeviceIdentification.Id, device.DeviceID, StringComparison.OrdinalIgnoreCase))
                        .ToList();
                    device.SetDeviceDescriptions(fitting);
                    if (device.devsdesc != null && string.IsNullOrEmpty(device.DeviceType))
                        device.DeviceType = device.devsdesc.DeviceInfo.Name;
                    if (device.devsdesc != null && string.IsNullOrEmpty(device.DeviceName))
                        device.DeviceName = DeviceScanner.BuildIecIdentifier(device.devsdesc.DeviceInfo.Name);
                }
                CheckForMultipleDevices(device.subDevices);
            }
        }

        /// <summary>Forgets which devices equal each other (the list and those below), to compare them anew.</summary>
        void ResetEquality(LList<ScannedDevice> devices)
        {
            foreach (ScannedDevice device in devices)
            {
                device.bDeviceIsEqual = false;
                ResetEquality(device.subDevices);
            }
        }

        /// <summary>Marks the scanned devices (and configured devices) that have an equal device at the same place in the other list.</summary>
        void CompareDevices(LList<ScannedDevice> scanned, LList<ScannedDevice> configured)
        {
            for (int i = 0; i < scanned.Count && i < configured.Count; i++)
            {
                bool bEqual = scanned[i].iDeviceType == configured[i].iDeviceType
                    && string.Equals(scanned[i].DeviceID, configured[i].DeviceID, StringComparison.OrdinalIgnoreCase);
                scanned[i].bDeviceIsEqual = configured[i].bDeviceIsEqual = bEqual;
                if (bEqual)
                    CompareDevices(scanned[i].subDevices, configured[i].subDevices);
            }
        }

        /// <summary>Collects the devices (and those below) without a device description.</summary>
        void CollectMissingDevDescs(LList<ScannedDevice> liMissing, LList<ScannedDevice> liDevices)
        {
            foreach (ScannedDevice device in liDevices)
            {
                if (device.devsdesc == null)
                    liMissing.Add(device);
                CollectMissingDevDescs(liMissing, device.subDevices);
            }
        }

        /// <summary>Whether the device (by name and id) is in the configuration.</summary>
        bool CheckDeviceInConfig(LList<ScannedDevice> devices, ScannedDevice searchDevice)
        {
            foreach (ScannedDevice device in devices)
            {
                if (string.Equals(device.DeviceName, searchDevice.DeviceName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(device.DeviceID, searchDevice.DeviceID, StringComparison.OrdinalIgnoreCase))
                    return true;
                if (CheckDeviceInConfig(device.subDevices, searchDevice))
                    return true;
            }
            return false;
        }

        #endregion

        #region Showing the lists

        /// <summary>Finds the devices without description, compares and shows both lists anew, and updates the buttons.</summary>
        public void RefreshDeviceList()
        {
            var missing = new LList<ScannedDevice>();
            CollectMissingDevDescs(missing, _allDevices);
            MissingDevDesc = missing;
            ApplyFilter();
            UpdateButtons();
        }

        /// <summary>Copies the scanned devices that pass the filter into the list shown, and shows both lists anew.</summary>
        void ApplyFilter()
        {
            _filteredDevices.Clear();
            ApplySubDeviceFilter(_filteredDevices, _allDevices, ConfigDevices, false);
            ResetEquality(_filteredDevices);
            ResetEquality(ConfigDevices);
            CompareDevices(_filteredDevices, ConfigDevices);
            RebuildDeviceTable();
        }

        /// <summary>Copies the devices of the source list that pass the filter (with those below them) into the list.</summary>
        void ApplySubDeviceFilter(LList<ScannedDevice> destList, LList<ScannedDevice> srcList, LList<ScannedDevice> configList, bool bIsSubDevice)
        {
            foreach (ScannedDevice device in srcList)
            {
                if (!CheckNotInProject.Checked && !CheckDeviceInConfig(configList, device))
                    continue;
                var copy = new ScannedDevice();
                device.CopyTo(copy);
                ApplySubDeviceFilter(copy.subDevices, device.subDevices, configList, true);
                destList.Add(copy);
            }
        }

        /// <summary>Shows the filtered scanned devices and the configuration in the trees (a column for each of their values), all rows expanded.</summary>
        void RebuildDeviceTable()
        {
            AddValueColumns(_model, _filteredDevices);
            AddValueColumns(_configuredModel, ConfigDevices);
            ((DeviceScanModel)_model).Fill(_filteredDevices);
            _parametersTree.Model = _model;
            ((DeviceScanModel)_configuredModel).GetUnderlyingModel().ClearRootNodes();
            bool bFirstDiff = false;
            AddConfigDeviceToTable(ConfigDevices, null, ref bFirstDiff);
            _treeConfiguredDevices.Model = _configuredModel;
            _parametersTree.ExpandAll();
            _treeConfiguredDevices.ExpandAll();
        }

        /// <summary>Adds a column (named as the value) for each value of the devices (and those below) that the model has no column of.</summary>
        static void AddValueColumns(AbstractTreeTableModel model, LList<ScannedDevice> devices)
        {
            DefaultTreeTableModel columns = model.GetUnderlyingModel();
            foreach (ScannedDevice device in devices)
            {
                foreach (DeviceScanAdditionalParameters parameter in device.AdditionalParams ?? new List<DeviceScanAdditionalParameters>())
                {
                    if (parameter.bHidden || string.IsNullOrEmpty(parameter.stColumnName))
                        continue;
                    bool bExists = false;
                    for (int i = 0; i < columns.ColumnCount && !bExists; i++)
                        bExists = string.Equals(columns.GetColumn(i).Text, parameter.stColumnName, StringComparison.OrdinalIgnoreCase);
                    if (!bExists)
                        columns.AddColumn(parameter.stColumnName, parameter.alignment, MyLabelTreeTableViewRenderer.NormalString,
                            parameter.editor ?? (parameter.bEditable ? TextBoxTreeTableViewEditor.TextBox : null), true);
                }
                AddValueColumns(model, device.subDevices);
            }
        }

        /// <summary>Adds rows for the devices below the row (at the root without one); <paramref name="bFirstDiff"/> tells whether a device differs.</summary>
        void AddConfigDeviceToTable(LList<ScannedDevice> devices, ITreeTableNode parentnode, ref bool bFirstDiff)
        {
            var model = (DeviceScanModel)_configuredModel;
            foreach (ScannedDevice device in devices)
            {
                if (!device.bDeviceIsEqual)
                    bFirstDiff = true;
                if (parentnode == null)
                    model.AddRootNode(device);
                else
                    model.AddChild((DeviceScanNode)parentnode, device);
            }
        }

        /// <summary>Selects the row (and no other) in the tree.</summary>
        void SelectNodes(ITreeTableNode node, TreeTableViewNode viewNode, TreeTableView tableView)
        {
            tableView.DeselectAll();
            if (viewNode == null)
                viewNode = tableView.GetViewNode(node);
            if (viewNode == null)
                return;
            viewNode.Selected = true;
            viewNode.EnsureVisible(0);
        }

        /// <summary>The model row of the first selected scanned device; null without one.</summary>
        ITreeTableNode GetSelectedNode()
        {
            TreeTableViewNodeCollection selected = _parametersTree.SelectedNodes;
            return selected.Count > 0 ? _parametersTree.GetModelNode(selected[0]) : null;
        }

        /// <summary>The model row of the first selected device of the configuration; null without one.</summary>
        ITreeTableNode GetConfigSelectedNode()
        {
            TreeTableViewNodeCollection selected = _treeConfiguredDevices.SelectedNodes;
            return selected.Count > 0 ? _treeConfiguredDevices.GetModelNode(selected[0]) : null;
        }

        /// <summary>The selected scanned devices (copies, with the devices below them).</summary>
        LList<ScannedDevice> GetSelectedDevices()
        {
            var devices = new LList<ScannedDevice>();
            foreach (TreeTableViewNode node in _parametersTree.SelectedNodes)
            {
                var modelNode = _parametersTree.GetModelNode(node) as DeviceScanNode;
                if (modelNode != null)
                    devices.Add(CopyDeep(modelNode.ItemData));
            }
            return devices;
        }

        static ScannedDevice CopyDeep(ScannedDevice device)
        {
            var copy = new ScannedDevice();
            device.CopyTo(copy);
            foreach (ScannedDevice subDevice in device.subDevices)
                copy.subDevices.Add(CopyDeep(subDevice));
            return copy;
        }

        /// <summary>Enables the buttons for what can be done with the selection.</summary>
        void UpdateButtons()
        {
            bool bScannedSelected = GetSelectedNode() != null;
            bool bConfigSelected = GetConfigSelectedNode() != null;
            _btCopyAll.Enabled = _filteredDevices.Count > 0;
            _btCopyAfter.Enabled = bScannedSelected;
            _btCopyBefore.Enabled = bScannedSelected;
            _btChangeTo.Enabled = bScannedSelected && bConfigSelected;
            _btDelete.Enabled = bConfigSelected;
        }

        #endregion

        #region Changing the configuration

        /// <summary>
        /// Changes the configuration: removes <paramref name="deviceToChange"/> (REMOVE = 1), or puts <paramref name="newDevice"/> after it (2),
        /// before it (3), below it (4, at the new device's index), at the beginning (5) or at the end (6) of the configuration.
        /// The devices of the changed level are numbered anew.
        /// </summary>
        void ChangeConfigDevice(LList<ScannedDevice> devices, ScannedDevice deviceToChange, ScannedDevice newDevice, int action)
        {
            LList<ScannedDevice> level;
            switch ((ConfigChange)action)
            {
                case ConfigChange.REMOVE:
                    level = FindLevel(devices, deviceToChange);
                    level?.Remove(deviceToChange);
                    break;
                case ConfigChange.ADDAFTER:
                case ConfigChange.ADDBEFORE:
                    level = deviceToChange == null ? null : FindLevel(devices, deviceToChange);
                    if (level == null)
                    {
                        level = devices;
                        level.Add(newDevice);
                    }
                    else
                        level.Insert(level.IndexOf(deviceToChange) + ((ConfigChange)action == ConfigChange.ADDAFTER ? 1 : 0), newDevice);
                    break;
                case ConfigChange.ADDUNDER:
                    level = deviceToChange.subDevices;
                    level.Insert(Math.Max(0, Math.Min(newDevice.iIndex, level.Count)), newDevice);
                    break;
                case ConfigChange.ADDATBEGIN:
                    level = devices;
                    level.Insert(0, newDevice);
                    break;
                case ConfigChange.ADDATEND:
                    level = devices;
                    level.Add(newDevice);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
            if (level != null)
                for (int i = 0; i < level.Count; i++)
                    level[i].iIndex = i;
            ConfigChanged = true;
        }

        /// <summary>The list (the configuration or the devices below a device) that holds the device; null when none does.</summary>
        static LList<ScannedDevice> FindLevel(LList<ScannedDevice> devices, ScannedDevice device)
        {
            if (devices.Contains(device))
                return devices;
            foreach (ScannedDevice parent in devices)
            {
                LList<ScannedDevice> level = FindLevel(parent.subDevices, device);
                if (level != null)
                    return level;
            }
            return null;
        }

        /// <summary>
        /// Whether <paramref name="left"/> may be put below <paramref name="right"/> (role Parent: a child connector of the left device
        /// fits a parent connector of the right one) or next to it (role Child: both have a child connector of the same interface).
        /// </summary>
        bool CheckInsert(ScannedDevice left, ScannedDevice right, ConnectorRole role)
        {
            if (left?.devsdesc == null || right?.devsdesc == null)
                return false;
            IEnumerable<IConnector> leftChildren = left.devsdesc.Connectors.Cast<IConnector>().Where(c => c.ConnectorRole == ConnectorRole.Child);
            IEnumerable<IConnector> rightConnectors = right.devsdesc.Connectors.Cast<IConnector>().Where(c => c.ConnectorRole == (role == ConnectorRole.Parent ? ConnectorRole.Parent : ConnectorRole.Child));
            return leftChildren.Any(l => rightConnectors.Any(r => string.Equals(l.Interface, r.Interface, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>Collects the names of the devices (and those below them) except the one to ignore.</summary>
        void CollectNames(LList<ScannedDevice> devices, ScannedDevice deviceToIgnore, LList<string> liNames)
        {
            foreach (ScannedDevice device in devices)
            {
                if (device != deviceToIgnore && !string.IsNullOrEmpty(device.DeviceName))
                    liNames.Add(device.DeviceName);
                CollectNames(device.subDevices, deviceToIgnore, liNames);
            }
        }

        /// <summary>Gives the device a name no other device has (its name, else its name with _1, _2, ...); whether the name changed.</summary>
        bool CreateUniqueDeviceName(ScannedDevice deviceToChange, LList<string> liNames)
        {
            if (string.IsNullOrEmpty(deviceToChange.DeviceName) || !liNames.Contains(deviceToChange.DeviceName))
                return false;
            int i = 1;
            string stName;
            do
                stName = deviceToChange.DeviceName + "_" + i++;
            while (liNames.Contains(stName));
            deviceToChange.DeviceName = stName;
            if (deviceToChange.OriginDevices != null)
                deviceToChange.OriginDevices.DeviceName = stName;
            return true;
        }

        /// <summary>Copies devices into the configuration (each with a name not yet taken), at the place the action says, and shows it.</summary>
        void CopyDevices(LList<ScannedDevice> devices, ScannedDevice target, ConfigChange action)
        {
            foreach (ScannedDevice device in devices)
            {
                var names = new LList<string>();
                CollectNames(ConfigDevices, null, names);
                device.guidConfig = Guid.Empty;
                CreateUniqueDeviceName(device, names);
                ChangeConfigDevice(ConfigDevices, target, device, (int)action);
                if (action == ConfigChange.ADDAFTER && target != null)
                    target = device;
            }
            ResetEquality(ConfigDevices);
            RefreshDeviceList();
        }

        #endregion

        #region Event handlers

        void _btCopyAll_Click(object sender, EventArgs e)
        {
            CopyAllToConfiguration();
        }

        /// <summary>Makes the scanned devices shown (copies, each with a name not yet taken) the configuration.</summary>
        internal void CopyAllToConfiguration()
        {
            ConfigDevices.Clear();
            CopyDevices(_filteredDevices.Select(CopyDeep).ToLList(), null, ConfigChange.ADDATEND);
        }

        void _btCopyAfter_Click(object sender, EventArgs e)
        {
            var target = GetConfigSelectedNode() as DeviceScanNode;
            CopyDevices(GetSelectedDevices(), target?.ItemData, target == null ? ConfigChange.ADDATEND : ConfigChange.ADDAFTER);
        }

        void _btCopyBefore_Click(object sender, EventArgs e)
        {
            var target = GetConfigSelectedNode() as DeviceScanNode;
            CopyDevices(GetSelectedDevices(), target?.ItemData, target == null ? ConfigChange.ADDATBEGIN : ConfigChange.ADDBEFORE);
        }

        void _btChangeTo_Click(object sender, EventArgs e)
        {
            var target = GetConfigSelectedNode() as DeviceScanNode;
            LList<ScannedDevice> devices = GetSelectedDevices();
            if (target == null || devices.Count == 0)
                return;
            ChangeConfigDevice(ConfigDevices, target.ItemData, devices[0], (int)ConfigChange.ADDAFTER);
            ChangeConfigDevice(ConfigDevices, target.ItemData, null, (int)ConfigChange.REMOVE);
            ResetEquality(ConfigDevices);
            RefreshDeviceList();
        }

        void _btDelete_Click(object sender, EventArgs e)
        {
            ViewModel.UpdateSelectedConfiguredNodes(_treeConfiguredDevices);
            foreach (ScannedDevice device in ViewModel.SelectedConfiguredDevices.ToList())
                ChangeConfigDevice(ConfigDevices, device, null, (int)ConfigChange.REMOVE);
            ResetEquality(ConfigDevices);
            RefreshDeviceList();
        }

        /// <summary>A click on one of the scanner's further controls: the buttons follow what it changed.</summary>
        void control_MouseClick(object sender, MouseEventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>A value of a scanned device was edited: the scanner checks it (an edit it rejects is cancelled).</summary>
        void _parametersTree_AfterEdit(object sender, TreeTableViewEditEventArgs e)
        {
            if (e == null || e.ColumnIndex < 2 || _scanFactory == null)
                return;
            var node = e.Node == null ? null : _parametersTree.GetModelNode(e.Node) as DeviceScanNode;
            DeviceScanAdditionalParameters parameter = node?.ItemData.AdditionalParams?.Find(p => p.nColumnIndex == e.ColumnIndex);
            if (parameter != null && !_scanFactory.CheckInput(parameter, Convert.ToString(e.Value)))
                e.Cancel = true;
        }

        void checkNotInProject_CheckedChanged(object sender, EventArgs e)
        {
            ApplyFilter();
            UpdateButtons();
        }

        void OnSelectionChanged(object sender, EventArgs e)
        {
            if (sender == _treeConfiguredDevices)
                ViewModel.UpdateSelectedConfiguredNodes(_treeConfiguredDevices);
            UpdateButtons();
        }

        #endregion

        void InitializeComponent()
        {
            _parametersTree = new TreeTableView();
            _treeConfiguredDevices = new TreeTableView();
            groupBox3 = new GroupBox();
            _btCopyAll = new Button();
            _btCopyAfter = new Button();
            _btCopyBefore = new Button();
            _btChangeTo = new Button();
            _btDelete = new Button();
            _checkNotInProject = new CheckBox();
            toolTip1 = new ToolTip();
            tableLayoutPanel2 = new TableLayoutPanel();
            _factoryControls = new FlowLayoutPanel();
            SuspendLayout();

            _parametersTree.Name = "_parametersTree";
            _parametersTree.Location = new Point(3, 3);
            _parametersTree.Size = new Size(420, 380);
            _parametersTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _parametersTree.SelectionChanged += OnSelectionChanged;
            _parametersTree.AfterEditAccepted += (sender, e) => _parametersTree_AfterEdit(sender, e);

            _treeConfiguredDevices.Name = "_treeConfiguredDevices";
            _treeConfiguredDevices.Location = new Point(490, 3);
            _treeConfiguredDevices.Size = new Size(420, 380);
            _treeConfiguredDevices.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _treeConfiguredDevices.SelectionChanged += OnSelectionChanged;

            groupBox3.Name = "groupBox3";
            groupBox3.Location = new Point(428, 3);
            groupBox3.Size = new Size(56, 380);
            groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            Button[] buttons = { _btCopyAll, _btCopyAfter, _btCopyBefore, _btChangeTo, _btDelete };
            string[] names = { "_btCopyAll", "_btCopyAfter", "_btCopyBefore", "_btChangeTo", "_btDelete" };
            string[] texts = { ">>", ">", "<", "<>", "X" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Name = names[i];
                buttons[i].Text = texts[i];
                buttons[i].Size = new Size(40, 40);
                buttons[i].Location = new Point(8, 18 + i * 46);
                buttons[i].UseVisualStyleBackColor = true;
                buttons[i].Enabled = false;
                groupBox3.Controls.Add(buttons[i]);
            }
            _btCopyAll.Click += _btCopyAll_Click;
            _btCopyAfter.Click += _btCopyAfter_Click;
            _btCopyBefore.Click += _btCopyBefore_Click;
            _btChangeTo.Click += _btChangeTo_Click;
            _btDelete.Click += _btDelete_Click;
            toolTip1.SetToolTip(_btCopyAll, "Copy all devices to the project");
            toolTip1.SetToolTip(_btCopyAfter, "Copy the device after the selected device");
            toolTip1.SetToolTip(_btCopyBefore, "Copy the device before the selected device");
            toolTip1.SetToolTip(_btChangeTo, "Replace the selected device");
            toolTip1.SetToolTip(_btDelete, "Delete the selected device");

            _checkNotInProject.Name = "_checkNotInProject";
            _checkNotInProject.Text = "Show devices not in the project";
            _checkNotInProject.AutoSize = true;
            _checkNotInProject.Checked = true;
            _checkNotInProject.CheckedChanged += checkNotInProject_CheckedChanged;

            _factoryControls.Name = "_factoryControls";
            _factoryControls.AutoSize = true;

            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.RowCount = 3;
            tableLayoutPanel2.Location = new Point(3, 388);
            tableLayoutPanel2.Size = new Size(907, 60);
            tableLayoutPanel2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel2.Controls.Add(_checkNotInProject, 0, 0);
            tableLayoutPanel2.Controls.Add(_factoryControls, 0, 2);

            Controls.Add(_parametersTree);
            Controls.Add(groupBox3);
            Controls.Add(_treeConfiguredDevices);
            Controls.Add(tableLayoutPanel2);
            Name = "ScanControl";
            Size = new Size(913, 452);
            ResumeLayout(false);
        }
    }
}
