// Stand-in of the host (IDE core) type SelectOnlineDeviceDialog of the device communication editor: a plain replacement so the parts run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The dialog to choose a device on the network: the gateways and the devices found behind them (found by "Scan
    /// network"; the stand-in's gateways reach no network, so a scan finds the devices that were added to the dialog),
    /// and the property table of the chosen device. "Filter devices" shows only the devices whose name has the filter text.
    /// </summary>
    public class SelectOnlineDeviceDialog : Form
    {
        readonly TreeView _tree = new TreeView { Dock = DockStyle.Left, Width = 240, HideSelection = false };
        readonly ListView _properties = new ListView { Dock = DockStyle.Fill, View = View.Details };
        readonly Button _scanNetworkButton = new Button { Text = "Scan network", Dock = DockStyle.Bottom };
        readonly CheckBox _cbFilterDevices = new CheckBox { Text = "Filter devices", Dock = DockStyle.Bottom };
        readonly List<GatewayNetworkNode> _gateways = new List<GatewayNetworkNode>();

        public SelectOnlineDeviceDialog()
        {
            Text = "Select device";
            _properties.Columns.Add("Property", 150);
            _properties.Columns.Add("Value", 250);
            Controls.Add(_properties);
            Controls.Add(_tree);
            Controls.Add(_cbFilterDevices);
            Controls.Add(_scanNetworkButton);
            _scanNetworkButton.Click += _scanNetworkButton_Click;
            _cbFilterDevices.Click += _cbFilterDevices_Click;
            _tree.AfterSelect += (sender, e) => UpdateControlStates();
            Init();
        }

        /// <summary>The text a device name must have while "Filter devices" is checked.</summary>
        public string FilterText { get; set; } = string.Empty;

        /// <summary>The device chosen in the tree; null when a gateway or nothing is chosen.</summary>
        public DeviceNetworkNode SelectedDevice
        {
            get { return _tree.SelectedNode?.Tag as DeviceNetworkNode; }
            set { _tree.SelectedNode = FindTreeNode(value); }
        }

        /// <summary>The rows of the property table (property, value).</summary>
        public IList<Tuple<string, string>> PropertyRows
        {
            get { return _properties.Items.Cast<ListViewItem>().Select(i => Tuple.Create(i.Text, i.SubItems[1].Text)).ToList(); }
        }

        /// <summary>Adds a device found behind the gateway.</summary>
        public DeviceNetworkNode AddDevice(IGateway gateway, IDeviceAddress address, string stDeviceName)
        {
            GatewayNetworkNode gatewayNode = _gateways.FirstOrDefault(g => g.Gateway == gateway);
            if (gatewayNode == null)
                _gateways.Add(gatewayNode = new GatewayNetworkNode(gateway));
            var device = new DeviceNetworkNode(gatewayNode, address, stDeviceName);
            gatewayNode.Devices.Add(device);
            FillTree();
            return device;
        }

        /// <summary>Lists the gateways of the online manager.</summary>
        void Init()
        {
            var onlineManager = ComponentManager.Singleton.TryGetSystemInstance<IOnlineManager>();
            foreach (IGateway gateway in onlineManager == null ? new IGateway[0] : onlineManager.GetGateways())
            {
                if (!_gateways.Any(g => g.Gateway == gateway))
                    _gateways.Add(new GatewayNetworkNode(gateway));
            }
            FillTree();
        }

        void FillTree()
        {
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            foreach (GatewayNetworkNode gateway in _gateways)
            {
                TreeNode gatewayNode = _tree.Nodes.Add(gateway.Gateway.Name);
                gatewayNode.Tag = gateway;
                foreach (DeviceNetworkNode device in gateway.Devices)
                {
                    if (_cbFilterDevices.Checked && (device.DeviceName ?? string.Empty).IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    gatewayNode.Nodes.Add(new TreeNode(device.DeviceName) { Tag = device });
                }
                gatewayNode.Expand();
            }
            _tree.EndUpdate();
        }

        TreeNode FindTreeNode(DeviceNetworkNode device)
        {
            return _tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).FirstOrDefault(n => n.Tag == device);
        }

        /// <summary>Scans the network behind each gateway again: the tree is filled anew.</summary>
        void _scanNetworkButton_Click(object sender, EventArgs e)
        {
            FillTree();
            UpdateControlStates();
        }

        void _cbFilterDevices_Click(object sender, EventArgs e)
        {
            DeviceNetworkNode selected = SelectedDevice;
            FillTree();
            SelectedDevice = selected;
            UpdateControlStates();
        }

        /// <summary>Shows the property table of the chosen device.</summary>
        void UpdateControlStates()
        {
            _properties.Items.Clear();
            DeviceNetworkNode device = SelectedDevice;
            if (device == null)
                return;
            var table = new Dictionary<string, string>();
            device.FillPropertyTable(table);
            foreach (KeyValuePair<string, string> row in table)
                _properties.Items.Add(new ListViewItem(new[] { row.Key, row.Value }));
        }
    }
}
