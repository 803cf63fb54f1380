/*
 * Edits one device's IP configuration in a WinForms user control: the address mode, the IP
 * address, subnet mask and default gateway, and, when the setting carries both DNS addresses, the
 * preferred and alternate DNS servers. The constructor builds the designer layout, removes the
 * panels the helper or setting does not support, and shrinks the height to fit. Load binds the
 * mode list, fills the fields from the shared IPSetting, computes enabled states and only then
 * hooks the change events. User edits and the public Set methods both go through
 * HandlePropertyChanged, which writes accepted values into the IPSetting and collects flags in
 * _changedTypes. SyncEthernetAdapterIPSettings later uses those flags to copy the address, mask
 * and gateway to the matching Ethernet adapter under the same device, then clears them.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.SystemSettings
{
    /// <summary>
    /// IP Settings control
    /// </summary>
    internal class IPParameterControl : UserControl
    {
        /// <summary>
        /// ComboBox IP mode display
        /// </summary>
        private const string COMBO_BOX_IP_MODE_DISPLAY_MEMBER = "Value";

        /// <summary>
        /// ComboBox IP mode value
        /// </summary>
        private const string COMBO_BOX_IP_MODE_VALUE_MEMBER = "Key";

        /// <summary>
        /// changed property type
        /// </summary>
        [Flags]
        internal enum PropertyChangedType
        {
            /// <summary>
            /// Each member is a distinct power of two, so changes can be OR-ed together in
            /// _changedTypes; for example, an IP address edit followed by a gateway edit gives 1 |
            /// 4 = 5.
            /// </summary>
            None = 0,
            IPAddress = 1,
            SubnetMask = 2,
            DefaultGateway = 4,
            PreferredDNS = 8,
            AlternateDNS = 16
        }

        /// <summary>
        /// PLC IP Setting
        /// </summary>
        private readonly IPSetting _ipSetting;

        /// <summary>
        /// is updating
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// changed types
        /// </summary>
        private PropertyChangedType _changedTypes;

        /// <summary>
        /// Occurs when Enable DNS flag changed
        /// </summary>
        public event EventHandler<IPSettingChangedEventArgs> DNSEnableChanged;

        /// <summary>
        /// Refresh IP Setting
        /// </summary>
        public event EventHandler<IPSettingChangedEventArgs> RefreshIPSetting;

        /// <summary>
        /// initialize the <see cref="IPParameterControl"/> class.
        /// </summary>
        /// <param name="ipSettingsHelper">the IP settings helper</param>
        /// <param name="ipSetting">the IP setting.</param>
        public IPParameterControl(PLCIPSettingsHelper ipSettingsHelper, IPSetting ipSetting)
        {
            // The setting and helper are stored before InitializeComponent because
            // UpdateControlVisible and InitializeControlText read both right after the designer
            // controls exist; binding data and wiring events wait for the Load event.
            this._ipSetting = ipSetting;
            this.IpSettingsHelper = ipSettingsHelper;
            _changedTypes = PropertyChangedType.None;
            InitializeComponent();
            UpdateControlVisible();
            InitializeControlText();
        }

        /// <summary>
        /// Update control visible
        /// </summary>
        private void UpdateControlVisible()
        {
            // A removed panel stays referenced by its field, so later calls such as SetEnabled can
            // still set its properties without error.
            if (!IsDnsSupported())
            {
                Controls.Remove(_panelDns);
            }

            if (!IpSettingsHelper.SupportRefreshIP())
            {
                Controls.Remove(_panelRefreshIP);
            }

            if (!IpSettingsHelper.SharedDNS)
            {
                Controls.Remove(_panelEnableDns);
            }

            // The height becomes the sum of the remaining children's heights plus 3 per child;
            // with the designer heights and all four panels kept this is 24 + 133 + 109 + 30 + 4 *
            // 3 = 308, and with the DNS panel removed it is 24 + 133 + 30 + 3 * 3 = 196.
            var height = 0;

            foreach (Control control in Controls)
            {
                height += control.Height;
                height += 3;
            }

            Size = new System.Drawing.Size(Width, height);
        }

        /// <summary>
        /// set EnabledChanged. 
        /// </summary>
        /// <param name="isEnabled">is enabled</param>
        public void SetEnabled(bool isEnabled)
        {
            _groupBoxIPSetting.Enabled = isEnabled;
            // DNS radio states are recomputed only when both DNS addresses exist, because those
            // controls are not initialized otherwise.
            if (IsDnsSupported())
            {
                UpdateDNSControlStatus();
                UpdateDNSSelection();
            }

            _panelEnableDns.Enabled = isEnabled;
            _panelDns.Enabled = isEnabled;
        }

        /// <summary>
        /// set IP mode 
        /// </summary>
        /// <param name="mode">The mode</param>
        public void SetIPMode(IPSettingMode mode)
        {
            // A mode missing from the helper's IPModeItems is ignored, leaving both the combo and
            // the setting unchanged.
            if (!IpSettingsHelper.IPModeItems.TryGetValue(mode, out _))
            {
                return;
            }

            // Once Load has hooked SelectedIndexChanged, changing the selection also runs
            // IPModeSelectedIndexChanged, which writes Mode and refreshes the enabled states; the
            // direct assignment below also covers calls before Load and calls where the selection
            // does not change.
            _comboBoxIPMode.SelectedValue = mode;
            _ipSetting.Mode = mode;
        }

        /// <summary>
        /// set enable gateway and dns setting 
        /// </summary>
        /// <param name="isEnable">The enable flag</param>
        public void SetEnableGatewayDNS(bool isEnable)
        {
            // Setting Checked raises CheckedChanged only when the value changes, and that handler
            // (wired in the designer) recomputes the gateway and DNS states and may raise
            // DNSEnableChanged.
            _ipSetting.EnableGatewayDNS = isEnable;
            _checkBoxEnableGatewayDNS.Checked = isEnable;
        }

        /// <summary>
        /// set IP address
        /// </summary>
        /// <param name="address">The address</param>
        public void SetIPAddress(byte[] address)
        {
            // While _isUpdating is true, any PropertyChanged raised by the assignment is ignored;
            // the explicit call afterwards then pushes the new bytes into the setting once and
            // records the flag only if the setting accepts them.
            _isUpdating = true;
            _ipAddress.AddressBytes = address;
            _isUpdating = false;

            HandlePropertyChanged(PropertyChangedType.IPAddress);
        }

        /// <summary>
        /// set Subnet mask
        /// </summary>
        /// <param name="address">The address</param>
        public void SetSubnetMask(byte[] address)
        {
            // Same pattern as SetIPAddress: the guard suppresses the event path, then one explicit
            // call stores the mask and flags it.
            _isUpdating = true;
            _subnetMask.AddressBytes = address;
            _isUpdating = false;

            HandlePropertyChanged(PropertyChangedType.SubnetMask);
        }

        /// <summary>
        /// set default gateway
        /// </summary>
        /// <param name="address">The address</param>
        public void SetDefaultGateway(byte[] address)
        {
            // Same pattern as SetIPAddress, for the default gateway.
            _isUpdating = true;
            _defaultGateway.AddressBytes = address;
            _isUpdating = false;

            HandlePropertyChanged(PropertyChangedType.DefaultGateway);
        }

        /// <summary>
        /// set auto dns check
        /// </summary>
        /// <param name="isChecked">The check flag</param>
        public void SetAutoDNS(bool isChecked)
        {
            // After Load, this also triggers RadioButtonAutoDNS_CheckedChanged when the value
            // changes, which writes AutoDNS and refreshes the DNS group's enabled state.
            _radioButtonAutoDNS.Checked = isChecked;
            _ipSetting.AutoDNS = isChecked;
        }

        /// <summary>
        /// set preferred DNS
        /// </summary>
        /// <param name="address">The address</param>
        public void SetPreferredDNS(byte[] address)
        {
            // Same pattern as SetIPAddress, for the preferred DNS server.
            _isUpdating = true;
            _preferredDNS.AddressBytes = address;
            _isUpdating = false;

            HandlePropertyChanged(PropertyChangedType.PreferredDNS);
        }

        /// <summary>
        /// set alternate DNS
        /// </summary>
        /// <param name="address">The address</param>
        public void SetAlternateDNS(byte[] address)
        {
            // Same pattern as SetIPAddress, for the alternate DNS server.
            _isUpdating = true;
            _alternateDNS.AddressBytes = address;
            _isUpdating = false;

            HandlePropertyChanged(PropertyChangedType.AlternateDNS);
        }

        /// <summary>
        /// Load Resource
        /// </summary>
        private void InitializeControlText()
        {
            _labelIPMode.Text = Resource.IPSETTINGS_IP_MODE;
            _labelIPAddress.Text = Resource.IPSETTINGS_IP_ADDRESS_LABLE;
            _labelSubnetMask.Text = Resource.IPSETTINGS_SUBNET_MASK_LABLE;
            _labelDefaultGateway.Text = Resource.IPSETTINGS_DEFAULT_GATEWAY_LABLE;
            _checkBoxEnableGatewayDNS.Text = Resource.IPSETTINGS_ENABLE_GATEWAY_DNS_LABLE;
            // The DNS captions are set only when DNS is supported, matching the removal of the DNS
            // panel in UpdateControlVisible.
            if (IsDnsSupported())
            {
                _radioButtonAutoDNS.Text = Resource.IPSETTINGS_AUTO_DNS;
                _radioButtonManualDNS.Text = Resource.IPSETTINGS_MANUAL_DNS;
                _labelPreferredDNS.Text = Resource.IPSETTINGS_PREFERRED_DNS;
                _labelAlternateDNS.Text = Resource.IPSETTINGS_ALTERNATE_DNS;
            }
            _buttonRefresh.Text = Resource.IPSETTINGS_REFRESH_BUTTON;
        }

        /// <summary>
        /// Load event handler
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void IPParameterControl_Load(object sender, EventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Initialize control data
        /// </summary>
        private void Initialize()
        {
            // The combo binds to the helper's IPModeItems dictionary through a BindingSource, so
            // each item shows the entry's Value and SelectedValue returns the entry's
            // IPSettingMode Key.
            _comboBoxIPMode.DisplayMember = COMBO_BOX_IP_MODE_DISPLAY_MEMBER;
            _comboBoxIPMode.ValueMember = COMBO_BOX_IP_MODE_VALUE_MEMBER;
            _comboBoxIPMode.DataSource = new BindingSource(IpSettingsHelper.IPModeItems, null);

            _checkBoxEnableGatewayDNS.Checked = _ipSetting.EnableGatewayDNS;

            // The fields are filled and the mode selected before SelectedIndexChanged is hooked,
            // so loading does not echo the stored mode back into the setting or rerun the status
            // updates.
            InitializeIPAddress();
            UpdateIPSettingControlStatus();
            _comboBoxIPMode.SelectedIndexChanged += IPModeSelectedIndexChanged;
            UpdateGatewayControlStatus();

            if (IsDnsSupported())
            {
                // UpdateDNSSelection runs before SubscribeEvents, so changing the radio buttons
                // here does not yet write AutoDNS back into the setting.
                UpdateDNSSelection();
                InitializeDNS();
                UpdateDNSControlStatus();
            }

            // Subscribing last keeps the initial AddressBytes assignments from calling
            // HandlePropertyChanged and setting change flags.
            SubscribeEvents();
        }

        /// <summary>
        /// Subscribe the events
        /// </summary>
        private void SubscribeEvents()
        {
            _ipAddress.PropertyChanged += IpAddressPropertyChanged;
            _subnetMask.PropertyChanged += SubnetMaskPropertyChanged;
            _defaultGateway.PropertyChanged += DefaultGatewayPropertyChanged;
            // Without DNS support, the DNS fields and the auto radio button are never hooked, so
            // they never write to the setting.
            if (!IsDnsSupported())
            {
                return;
            }

            _alternateDNS.PropertyChanged += AlternateDNSPropertyChanged;
            _preferredDNS.PropertyChanged += PreferredDNSPropertyChanged;
            _radioButtonAutoDNS.CheckedChanged += RadioButtonAutoDNS_CheckedChanged;
        }

        /// <summary>
        /// Is DNS supported
        /// </summary>
        /// <returns>If control support DNS return true/otherwise return false</returns>
        private bool IsDnsSupported()
        {
            // DNS support is inferred from the setting alone: both DNS byte arrays must be
            // non-null.
            return _ipSetting.PreferredDNS != null && _ipSetting.AlternateDNS != null;
        }

        /// <summary>
        /// Initialize IP setting
        /// </summary>
        private void InitializeIPAddress()
        {
            // This runs while SelectedIndexChanged is still unhooked, so selecting the stored mode
            // has no side effects.
            _comboBoxIPMode.SelectedValue = _ipSetting.Mode;
            _ipAddress.AddressBytes = _ipSetting.IPAddress;
            _subnetMask.AddressBytes = _ipSetting.SubnetMask;
            _defaultGateway.AddressBytes = _ipSetting.DefaultGateway;
        }

        /// <summary>
        /// Initialize DNS
        /// </summary>
        private void InitializeDNS()
        {
            // Called only after IsDnsSupported has returned true, so neither array is null here.
            _preferredDNS.AddressBytes = _ipSetting.PreferredDNS;
            _alternateDNS.AddressBytes = _ipSetting.AlternateDNS;
        }

        /// <summary>
        /// Handle property changed event
        /// </summary>
        /// <param name="type">The changed type</param>
        private void HandlePropertyChanged(PropertyChangedType type)
        {
            // Set by the public Set methods while they assign bytes, so the control's own change
            // notification does not store the value twice.
            if (_isUpdating)
            {
                return;
            }

            // ret stays false unless the setting's setter accepts the new bytes, so a rejected
            // value sets no change flag; the combined IPAddress | SubnetMask value hits a case
            // with no action and likewise adds no flag.
            var ret = false;
            switch (type)
            {
                case PropertyChangedType.IPAddress:
                    ret = _ipSetting.SetIPAddress(_ipAddress.AddressBytes);
                    break;

                case PropertyChangedType.SubnetMask:
                    ret = _ipSetting.SetSubnetMask(_subnetMask.AddressBytes);
                    break;

                case PropertyChangedType.DefaultGateway:
                    ret = _ipSetting.SetDefaultGateway(_defaultGateway.AddressBytes);
                    break;

                case PropertyChangedType.PreferredDNS:
                    ret = _ipSetting.SetPreferredDNS(_preferredDNS.AddressBytes);
                    break;
                case PropertyChangedType.AlternateDNS:
                    ret = _ipSetting.SetAlternateDNS(_alternateDNS.AddressBytes);
                    break;
                case PropertyChangedType.IPAddress | PropertyChangedType.SubnetMask:
                    break;
            }

            // Flags accumulate until SyncEthernetAdapterIPSettings clears them; for example, an
            // accepted subnet change and then an accepted gateway change leave 2 | 4 = 6.
            if (ret)
            {
                _changedTypes |= type;
            }
        }

        /// <summary>
        /// IPAddress property changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void IpAddressPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HandlePropertyChanged(PropertyChangedType.IPAddress);
        }

        /// <summary>
        /// SubnetMask property changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void SubnetMaskPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HandlePropertyChanged(PropertyChangedType.SubnetMask);
        }

        /// <summary>
        /// DefaultGateway property changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void DefaultGatewayPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HandlePropertyChanged(PropertyChangedType.DefaultGateway);
        }

        /// <summary>
        /// Auto dns Checked changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void RadioButtonAutoDNS_CheckedChanged(object sender, EventArgs e)
        {
            // The radio state becomes the setting's AutoDNS, then the DNS group is enabled only
            // for manual DNS with gateway and DNS enabled.
            _ipSetting.AutoDNS = _radioButtonAutoDNS.Checked;
            UpdateDNSControlStatus();
        }

        /// <summary>
        /// Preferred DNS property changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void PreferredDNSPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HandlePropertyChanged(PropertyChangedType.PreferredDNS);
        }

        /// <summary>
        /// Alternate DNS property changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void AlternateDNSPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HandlePropertyChanged(PropertyChangedType.AlternateDNS);
        }

        /// <summary>
        /// RefreshIP event handler
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // The handler receives the same IPSetting instance this control edits; with no
            // subscribers, nothing happens.
            this.RefreshIPSetting?.Invoke(this, new IPSettingChangedEventArgs(_ipSetting));
        }

        /// <summary>
        /// 获取和当前PLC/RC的IP处于同一网段的以太网适配器的GUID
        /// </summary>
        protected Guid GetSameInterfaceEthernetAdapterGuid()
        {
            // Returns Guid.Empty when there is no editor frame or device object, no adapter info,
            // or no child adapter whose interface name matches the setting's.
            var ipDevice = _ipSetting.DeviceEditorFrame?.GetDeviceObject(false);
            if (ipDevice == null)
            {
                return Guid.Empty;
            }

            var info = PLCIPSettingsHelperFactory.Instance.GetEthernetAdapterInfo();
            if (info == null)
            {
                return Guid.Empty;
            }

            // The search key uses only the adapter info's Type and Id; the other identification
            // fields are blank or ProductType.Unknown.
            var deviceId = DeviceIdFactory.Create(info.Type, info.Id, string.Empty, ProductType.Unknown, string.Empty, string.Empty, string.Empty);
            var ethernetAdapters = FindChildren(ipDevice, deviceId);
            foreach (var ethernetAdapter in ethernetAdapters)
            {
                var deviceObj = DeviceObjectHelper.GetDeviceObject(ethernetAdapter);
                if (deviceObj == null)
                {
                    continue;
                }

                // The interface name is read through the adapter's own settings helper; adapters
                // without a name are skipped.
                PLCIPSettingsHelperFactory.Instance.GetEIPSettingsHelper(deviceObj).GetInterfaceName(out string interfaceName);
                if (string.IsNullOrEmpty(interfaceName))
                {
                    continue;
                }
                // Surrounding single quotes are stripped before comparing; for example, 'eth0'
                // becomes eth0 and then matches ETH0 because the comparison ignores case.
                interfaceName = interfaceName.TrimStart('\'').TrimEnd('\'');

                // The first matching adapter wins, so if several children share the name, later
                // ones are never checked.
                if (interfaceName.Equals(_ipSetting.InterfaceName, StringComparison.OrdinalIgnoreCase))
                {
                    return deviceObj.MetaObject.ObjectGuid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// 同步改变本PLC/RC下与它相同网段的以太网适配器的IP参数
        /// </summary>
        public void SyncEthernetAdapterIPSettings()
        {
            // Every path out of this method clears _changedTypes, so flags collected before one
            // call never carry into the next.
            var adapterGuid = GetSameInterfaceEthernetAdapterGuid();
            if (adapterGuid == Guid.Empty)
            {
                _changedTypes = PropertyChangedType.None;
                return;
            }

            // Only the address, mask and gateway bits matter here; for example, flags of
            // PreferredDNS alone (8) give 8 & 7 = 0, so DNS-only edits are dropped without
            // touching the adapter.
            if ((_changedTypes & (PropertyChangedType.IPAddress | PropertyChangedType.SubnetMask | PropertyChangedType.DefaultGateway)) == 0)
            {
                _changedTypes = PropertyChangedType.None;
                return;
            }

            // ProjectHandle goes through DeviceEditorFrame without a null check, but this line
            // runs only after an adapter was found, which required a non-null editor frame.
            var ethernetAdapter = ConfigHelper.GetDeviceObject2Modify(ProjectHandle, adapterGuid);
            try
            {
                var eipHelper = PLCIPSettingsHelperFactory.Instance.GetEIPSettingsHelper(ethernetAdapter);
                // On an IP change, the station ID is synchronized from the raw address bytes
                // before the adapter receives the string form of the address.
                if ((_changedTypes & PropertyChangedType.IPAddress) != 0)
                {
                    StationIdParamsSync.SyncEthernetAdapterStationId(adapterGuid, _ipSetting.IPAddress);
                    eipHelper.SetIPAddress(_ipSetting.IPAddressString);
                }

                if ((_changedTypes & PropertyChangedType.SubnetMask) != 0)
                {
                    eipHelper.SetSubnetMask(_ipSetting.SubnetMaskString);
                }

                if ((_changedTypes & PropertyChangedType.DefaultGateway) != 0)
                {
                    eipHelper.SetDefaultGateway(_ipSetting.DefaultGatewayString);
                }
            }
            finally
            {
                // The adapter fetched for modification is handed back through SetObject even if a
                // helper call throws, and the flags are cleared either way.
                _changedTypes = PropertyChangedType.None;
                APEnvironment.ObjectMgr.SetObject(ethernetAdapter.MetaObject, true, null);
            }
        }

        /// <summary>
        /// 获取项目结构辅助类
        /// </summary>
        private IProjectStructureHelper PSHelper => APEnvironment.PSHelper;

        /// <summary>
        /// 获取设备树辅助类
        /// </summary>
        private IDeviceObjectHelper DeviceObjectHelper => APEnvironment.DeviceObjectHelper;

        /// <summary>
        /// 获取列表参数同步器
        /// </summary>
        private IStationIdParamsSynchronizer StationIdParamsSync => APEnvironment.StationIdParamsSync;

        /// <summary>
        /// 获取设备ID工厂
        /// </summary>
        protected IDiaDeviceIdentificationFactory DeviceIdFactory => ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(TypeGuidConstants.GUID_DEVICE_ID_FACTORY_TYPEGUID);

        /// <summary>
        /// 获取项目句柄
        /// </summary>
        private int ProjectHandle => _ipSetting.DeviceEditorFrame.Editor.ProjectHandle;

        /// <summary>
        /// 获取IP设置的辅助类
        /// </summary>
        public PLCIPSettingsHelper IpSettingsHelper { get; }

        /// <summary>
        /// IP Mode selected index changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void IPModeSelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is the dictionary Key from the binding set up in Initialize, so the
            // cast yields the IPSettingMode the user chose.
            _ipSetting.Mode = (IPSettingMode)_comboBoxIPMode.SelectedValue;
            UpdateIPSettingControlStatus();
            UpdateDNSControlStatus();
            // UpdateDNSSelection runs after the status updates; because the auto radio handler is
            // hooked by now, switching to STATIC unchecks auto and thereby writes AutoDNS = false
            // into the setting.
            UpdateDNSSelection();
        }

        /// <summary>
        /// Update IP setting control status according to ip setting mode 
        /// </summary>
        private void UpdateIPSettingControlStatus()
        {
            // The address fields are shown in STATIC mode, and also in other modes when the helper
            // supports refreshing the IP; for example, DHCP with refresh support shows them
            // disabled.
            var showIp = _ipSetting.Mode.Equals(IPSettingMode.STATIC) || IpSettingsHelper.SupportRefreshIP();
            _labelIPAddress.Visible = showIp;
            _labelSubnetMask.Visible = showIp;
            _labelDefaultGateway.Visible = showIp;
            _ipAddress.Visible = showIp;
            _subnetMask.Visible = showIp;
            _defaultGateway.Visible = showIp;
            // readOnly is true only in STATIC mode, and the IP address and subnet fields are
            // enabled exactly then.
            var readOnly = _ipSetting.Mode.Equals(IPSettingMode.STATIC);
            _ipAddress.Enabled = readOnly;
            _subnetMask.Enabled = readOnly;

            // The gateway is handled separately because its enabled state also depends on
            // SharedDNS and EnableGatewayDNS.
            UpdateGatewayControlStatus();
        }

        /// <summary>
        /// find children
        /// </summary>
        /// <param name="controllerObject">The controller object</param>
        /// <param name="deviceId">The device id</param>
        /// <returns>The children</returns>
        private IList<IPSNode> FindChildren(IDeviceObject controllerObject, IDiaDeviceIdentification deviceId)
        {
            // Only InvalidOperationException is caught; it is logged and replaced by an empty
            // list, so the adapter search then finds nothing and returns Guid.Empty.
            try
            {
                return this.PSHelper.FindChildren(controllerObject.MetaObject.ProjectHandle, controllerObject.MetaObject.ObjectGuid, deviceId, false);
            }
            catch (InvalidOperationException exception)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), exception.Message, null);
                return new List<IPSNode>();
            }
        }

        /// <summary>
        /// Enable Gateway and DNS changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void EnableGatewayDNSChanged(object sender, EventArgs e)
        {
            // This handler is wired in the designer, so it also runs when SetEnableGatewayDNS or
            // Initialize changes the check box.
            var checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }

            _ipSetting.EnableGatewayDNS = checkBox.Checked;
            UpdateGatewayControlStatus();
            UpdateDNSControlStatus();
            UpdateDNSSelection();
            // DNSEnableChanged is raised only when the helper reports SharedDNS, so listeners can
            // react when the shared gateway and DNS switch changes.
            if (IpSettingsHelper.SharedDNS)
            {
                DNSEnableChanged?.Invoke(this, new IPSettingChangedEventArgs(_ipSetting));
            }
        }

        /// <summary>
        /// Update dns setting selection
        /// </summary>
        private void UpdateDNSSelection()
        {
            // DHCP with AutoDNS selects automatic DNS, while STATIC or AutoDNS false selects
            // manual DNS; for any other mode with AutoDNS true, neither branch runs and the radio
            // buttons keep their state.
            if (_ipSetting.Mode.Equals(IPSettingMode.DHCP) && _ipSetting.AutoDNS)
            {
                _radioButtonAutoDNS.Checked = true;
                _radioButtonManualDNS.Checked = false;
            }

            if (_ipSetting.Mode.Equals(IPSettingMode.STATIC) || !_ipSetting.AutoDNS)
            {
                _radioButtonAutoDNS.Checked = false;
                _radioButtonManualDNS.Checked = true;
            }
        }

        /// <summary>
        /// Update DNS control status
        /// </summary>
        internal void UpdateDNSControlStatus()
        {
            // The auto radio button needs DHCP mode and, when DNS is shared, the gateway and DNS
            // switch as well; for example, DHCP with SharedDNS true and the switch off disables
            // both radio buttons and the DNS group.
            _radioButtonAutoDNS.Enabled = _ipSetting.Mode.Equals(IPSettingMode.DHCP) && (_ipSetting.EnableGatewayDNS || !IpSettingsHelper.SharedDNS);
            _radioButtonManualDNS.Enabled = _ipSetting.EnableGatewayDNS;
            _groupBoxDNS.Enabled = _ipSetting.EnableGatewayDNS && !_ipSetting.AutoDNS;
        }

        /// <summary>
        /// Update Gateway control status
        /// </summary>
        internal void UpdateGatewayControlStatus()
        {
            // Without shared DNS, the gateway is editable exactly in STATIC mode; with shared DNS,
            // the gateway and DNS switch must also be on.
            if (!IpSettingsHelper.SharedDNS)
            {
                _defaultGateway.Enabled = _ipSetting.Mode.Equals(IPSettingMode.STATIC);
                return;
            }

            _defaultGateway.Enabled = _ipSetting.EnableGatewayDNS && _ipSetting.Mode.Equals(IPSettingMode.STATIC);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="IPParameterControl"/> control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Dropping RefreshIPSetting's handlers removes this control's references to its
            // subscribers once it is disposed.
            if (disposing)
            {
                RefreshIPSetting = null;
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._panelEnableDns = new System.Windows.Forms.Panel();
            this._checkBoxEnableGatewayDNS = new System.Windows.Forms.CheckBox();
            this._groupBoxIPSetting = new System.Windows.Forms.GroupBox();
            this._labelIPMode = new System.Windows.Forms.Label();
            this._defaultGateway = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._comboBoxIPMode = new System.Windows.Forms.ComboBox();
            this._subnetMask = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._labelDefaultGateway = new System.Windows.Forms.Label();
            this._labelSubnetMask = new System.Windows.Forms.Label();
            this._labelIPAddress = new System.Windows.Forms.Label();
            this._ipAddress = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._groupBoxDNS = new System.Windows.Forms.GroupBox();
            this._alternateDNS = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._labelAlternateDNS = new System.Windows.Forms.Label();
            this._labelPreferredDNS = new System.Windows.Forms.Label();
            this._preferredDNS = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._radioButtonManualDNS = new System.Windows.Forms.RadioButton();
            this._radioButtonAutoDNS = new System.Windows.Forms.RadioButton();
            this._buttonRefresh = new System.Windows.Forms.Button();
            this._panelDns = new System.Windows.Forms.Panel();
            this._panelRefreshIP = new System.Windows.Forms.Panel();
            this._panelEnableDns.SuspendLayout();
            this._groupBoxIPSetting.SuspendLayout();
            this._groupBoxDNS.SuspendLayout();
            this._panelDns.SuspendLayout();
            this._panelRefreshIP.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panelEnableDns
            // 
            this._panelEnableDns.Controls.Add(this._checkBoxEnableGatewayDNS);
            this._panelEnableDns.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelEnableDns.Location = new System.Drawing.Point(3, 3);
            this._panelEnableDns.MaximumSize = new System.Drawing.Size(469, 24);
            this._panelEnableDns.Name = "_panelEnableDns";
            this._panelEnableDns.Size = new System.Drawing.Size(443, 24);
            this._panelEnableDns.TabIndex = 0;
            // 
            // _checkBoxEnableGatewayDNS
            // 
            this._checkBoxEnableGatewayDNS.AutoSize = true;
            this._checkBoxEnableGatewayDNS.Location = new System.Drawing.Point(247, 5);
            this._checkBoxEnableGatewayDNS.Margin = new System.Windows.Forms.Padding(2);
            this._checkBoxEnableGatewayDNS.Name = "_checkBoxEnableGatewayDNS";
            this._checkBoxEnableGatewayDNS.Size = new System.Drawing.Size(187, 17);
            this._checkBoxEnableGatewayDNS.TabIndex = 1;
            this._checkBoxEnableGatewayDNS.Text = "Enable Gateway and DNS Setting";
            this._checkBoxEnableGatewayDNS.UseVisualStyleBackColor = true;
            this._checkBoxEnableGatewayDNS.CheckedChanged += new System.EventHandler(this.EnableGatewayDNSChanged);
            // 
            // _groupBoxIPSetting
            // 
            this._groupBoxIPSetting.Controls.Add(this._labelIPMode);
            this._groupBoxIPSetting.Controls.Add(this._defaultGateway);
            this._groupBoxIPSetting.Controls.Add(this._comboBoxIPMode);
            this._groupBoxIPSetting.Controls.Add(this._subnetMask);
            this._groupBoxIPSetting.Controls.Add(this._labelDefaultGateway);
            this._groupBoxIPSetting.Controls.Add(this._labelSubnetMask);
            this._groupBoxIPSetting.Controls.Add(this._labelIPAddress);
            this._groupBoxIPSetting.Controls.Add(this._ipAddress);
            this._groupBoxIPSetting.Dock = System.Windows.Forms.DockStyle.Top;
            this._groupBoxIPSetting.Location = new System.Drawing.Point(3, 27);
            this._groupBoxIPSetting.MaximumSize = new System.Drawing.Size(443, 133);
            this._groupBoxIPSetting.Name = "_groupBoxIPSetting";
            this._groupBoxIPSetting.Padding = new System.Windows.Forms.Padding(0);
            this._groupBoxIPSetting.Size = new System.Drawing.Size(443, 133);
            this._groupBoxIPSetting.TabIndex = 1;
            this._groupBoxIPSetting.TabStop = false;
            // 
            // _labelIPMode
            // 
            this._labelIPMode.AutoSize = true;
            this._labelIPMode.Location = new System.Drawing.Point(6, 16);
            this._labelIPMode.Name = "_labelIPMode";
            this._labelIPMode.Size = new System.Drawing.Size(91, 13);
            this._labelIPMode.TabIndex = 0;
            this._labelIPMode.Text = "IP Address Mode:";
            // 
            // _defaultGateway
            // 
            this._defaultGateway.AddressBytes = new byte[4];
            this._defaultGateway.BackColor = System.Drawing.SystemColors.Window;
            this._defaultGateway.Location = new System.Drawing.Point(131, 99);
            this._defaultGateway.MinimumSize = new System.Drawing.Size(136, 20);
            this._defaultGateway.Name = "_defaultGateway";
            this._defaultGateway.ReadOnly = false;
            this._defaultGateway.Size = new System.Drawing.Size(136, 20);
            this._defaultGateway.TabIndex = 7;
            // 
            // _comboBoxIPMode
            // 
            this._comboBoxIPMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxIPMode.FormattingEnabled = true;
            this._comboBoxIPMode.Location = new System.Drawing.Point(132, 14);
            this._comboBoxIPMode.Name = "_comboBoxIPMode";
            this._comboBoxIPMode.Size = new System.Drawing.Size(73, 21);
            this._comboBoxIPMode.TabIndex = 1;
            // 
            // _subnetMask
            // 
            this._subnetMask.AddressBytes = new byte[4];
            this._subnetMask.BackColor = System.Drawing.SystemColors.Window;
            this._subnetMask.Location = new System.Drawing.Point(131, 71);
            this._subnetMask.MinimumSize = new System.Drawing.Size(136, 20);
            this._subnetMask.Name = "_subnetMask";
            this._subnetMask.ReadOnly = false;
            this._subnetMask.Size = new System.Drawing.Size(136, 20);
            this._subnetMask.TabIndex = 5;
            // 
            // _labelDefaultGateway
            // 
            this._labelDefaultGateway.AutoSize = true;
            this._labelDefaultGateway.Location = new System.Drawing.Point(6, 102);
            this._labelDefaultGateway.Name = "_labelDefaultGateway";
            this._labelDefaultGateway.Size = new System.Drawing.Size(87, 13);
            this._labelDefaultGateway.TabIndex = 6;
            this._labelDefaultGateway.Text = "Default gateway:";
            // 
            // _labelSubnetMask
            // 
            this._labelSubnetMask.AutoSize = true;
            this._labelSubnetMask.Location = new System.Drawing.Point(6, 74);
            this._labelSubnetMask.Name = "_labelSubnetMask";
            this._labelSubnetMask.Size = new System.Drawing.Size(72, 13);
            this._labelSubnetMask.TabIndex = 4;
            this._labelSubnetMask.Text = "Subnet mask:";
            // 
            // _labelIPAddress
            // 
            this._labelIPAddress.AutoSize = true;
            this._labelIPAddress.Location = new System.Drawing.Point(6, 46);
            this._labelIPAddress.Name = "_labelIPAddress";
            this._labelIPAddress.Size = new System.Drawing.Size(60, 13);
            this._labelIPAddress.TabIndex = 2;
            this._labelIPAddress.Text = "IP address:";
            // 
            // _ipAddress
            // 
            this._ipAddress.AddressBytes = new byte[4];
            this._ipAddress.BackColor = System.Drawing.SystemColors.Window;
            this._ipAddress.Location = new System.Drawing.Point(131, 43);
            this._ipAddress.MinimumSize = new System.Drawing.Size(136, 20);
            this._ipAddress.Name = "_ipAddress";
            this._ipAddress.ReadOnly = false;
            this._ipAddress.Size = new System.Drawing.Size(136, 20);
            this._ipAddress.TabIndex = 3;
            // 
            // _groupBoxDNS
            // 
            this._groupBoxDNS.Controls.Add(this._alternateDNS);
            this._groupBoxDNS.Controls.Add(this._labelAlternateDNS);
            this._groupBoxDNS.Controls.Add(this._labelPreferredDNS);
            this._groupBoxDNS.Controls.Add(this._preferredDNS);
            this._groupBoxDNS.Location = new System.Drawing.Point(0, 27);
            this._groupBoxDNS.Name = "_groupBoxDNS";
            this._groupBoxDNS.Padding = new System.Windows.Forms.Padding(0);
            this._groupBoxDNS.Size = new System.Drawing.Size(443, 81);
            this._groupBoxDNS.TabIndex = 2;
            this._groupBoxDNS.TabStop = false;
            // 
            // _alternateDNS
            // 
            this._alternateDNS.AddressBytes = new byte[4];
            this._alternateDNS.BackColor = System.Drawing.SystemColors.Window;
            this._alternateDNS.Location = new System.Drawing.Point(131, 52);
            this._alternateDNS.MinimumSize = new System.Drawing.Size(136, 20);
            this._alternateDNS.Name = "_alternateDNS";
            this._alternateDNS.ReadOnly = false;
            this._alternateDNS.Size = new System.Drawing.Size(136, 20);
            this._alternateDNS.TabIndex = 3;
            // 
            // _labelAlternateDNS
            // 
            this._labelAlternateDNS.AutoSize = true;
            this._labelAlternateDNS.Location = new System.Drawing.Point(6, 54);
            this._labelAlternateDNS.Name = "_labelAlternateDNS";
            this._labelAlternateDNS.Size = new System.Drawing.Size(110, 13);
            this._labelAlternateDNS.TabIndex = 2;
            this._labelAlternateDNS.Text = "Alternate DNS server:";
            // 
            // _labelPreferredDNS
            // 
            this._labelPreferredDNS.AutoSize = true;
            this._labelPreferredDNS.Location = new System.Drawing.Point(6, 26);
            this._labelPreferredDNS.Name = "_labelPreferredDNS";
            this._labelPreferredDNS.Size = new System.Drawing.Size(111, 13);
            this._labelPreferredDNS.TabIndex = 0;
            this._labelPreferredDNS.Text = "Preferred DNS server:";
            // 
            // _preferredDNS
            // 
            this._preferredDNS.AddressBytes = new byte[4];
            this._preferredDNS.BackColor = System.Drawing.SystemColors.Window;
            this._preferredDNS.Location = new System.Drawing.Point(131, 23);
            this._preferredDNS.MinimumSize = new System.Drawing.Size(136, 20);
            this._preferredDNS.Name = "_preferredDNS";
            this._preferredDNS.ReadOnly = false;
            this._preferredDNS.Size = new System.Drawing.Size(136, 20);
            this._preferredDNS.TabIndex = 1;
            // 
            // _radioButtonManualDNS
            // 
            this._radioButtonManualDNS.AutoSize = true;
            this._radioButtonManualDNS.BackColor = System.Drawing.Color.White;
            this._radioButtonManualDNS.Location = new System.Drawing.Point(11, 26);
            this._radioButtonManualDNS.Name = "_radioButtonManualDNS";
            this._radioButtonManualDNS.Size = new System.Drawing.Size(218, 17);
            this._radioButtonManualDNS.TabIndex = 2;
            this._radioButtonManualDNS.Text = "Use the following DNS server addresses:";
            this._radioButtonManualDNS.UseVisualStyleBackColor = false;
            // 
            // _radioButtonAutoDNS
            // 
            this._radioButtonAutoDNS.AutoSize = true;
            this._radioButtonAutoDNS.Checked = true;
            this._radioButtonAutoDNS.Location = new System.Drawing.Point(11, 3);
            this._radioButtonAutoDNS.Name = "_radioButtonAutoDNS";
            this._radioButtonAutoDNS.Size = new System.Drawing.Size(218, 17);
            this._radioButtonAutoDNS.TabIndex = 1;
            this._radioButtonAutoDNS.TabStop = true;
            this._radioButtonAutoDNS.Text = "Obtain DNS server address automatically";
            this._radioButtonAutoDNS.UseVisualStyleBackColor = true;
            // 
            // _buttonRefresh
            // 
            this._buttonRefresh.Location = new System.Drawing.Point(306, 4);
            this._buttonRefresh.Name = "_buttonRefresh";
            this._buttonRefresh.Size = new System.Drawing.Size(134, 23);
            this._buttonRefresh.TabIndex = 0;
            this._buttonRefresh.Text = "Read from PLC";
            this._buttonRefresh.UseVisualStyleBackColor = true;
            this._buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // _panelDns
            // 
            this._panelDns.Controls.Add(this._radioButtonAutoDNS);
            this._panelDns.Controls.Add(this._radioButtonManualDNS);
            this._panelDns.Controls.Add(this._groupBoxDNS);
            this._panelDns.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelDns.Location = new System.Drawing.Point(3, 160);
            this._panelDns.MaximumSize = new System.Drawing.Size(469, 109);
            this._panelDns.Name = "_panelDns";
            this._panelDns.Size = new System.Drawing.Size(443, 109);
            this._panelDns.TabIndex = 2;
            // 
            // _panelRefreshIP
            // 
            this._panelRefreshIP.Controls.Add(this._buttonRefresh);
            this._panelRefreshIP.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelRefreshIP.Location = new System.Drawing.Point(3, 269);
            this._panelRefreshIP.MaximumSize = new System.Drawing.Size(469, 30);
            this._panelRefreshIP.Name = "_panelRefreshIP";
            this._panelRefreshIP.Size = new System.Drawing.Size(443, 30);
            this._panelRefreshIP.TabIndex = 3;
            // 
            // IPParameterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panelRefreshIP);
            this.Controls.Add(this._panelDns);
            this.Controls.Add(this._groupBoxIPSetting);
            this.Controls.Add(this._panelEnableDns);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MaximumSize = new System.Drawing.Size(470, 320);
            this.Name = "IPParameterControl";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(449, 304);
            this.Load += new System.EventHandler(this.IPParameterControl_Load);
            this._panelEnableDns.ResumeLayout(false);
            this._panelEnableDns.PerformLayout();
            this._groupBoxIPSetting.ResumeLayout(false);
            this._groupBoxIPSetting.PerformLayout();
            this._groupBoxDNS.ResumeLayout(false);
            this._groupBoxDNS.PerformLayout();
            this._panelDns.ResumeLayout(false);
            this._panelDns.PerformLayout();
            this._panelRefreshIP.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private IContainer components;
        /// <summary>
        /// Panels removed in UpdateControlVisible stay referenced here, so code that sets their
        /// Enabled state keeps working.
        /// </summary>
        private Panel _panelEnableDns;
        private GroupBox _groupBoxIPSetting;
        protected IPAddressControl _defaultGateway;
        protected IPAddressControl _subnetMask;
        private Label _labelDefaultGateway;
        private Label _labelSubnetMask;
        private Label _labelIPAddress;
        protected IPAddressControl _ipAddress;
        private GroupBox _groupBoxDNS;
        private IPAddressControl _alternateDNS;
        private Label _labelAlternateDNS;
        private Label _labelPreferredDNS;
        private IPAddressControl _preferredDNS;
        private RadioButton _radioButtonManualDNS;
        protected RadioButton _radioButtonAutoDNS;
        private Button _buttonRefresh;
        protected ComboBox _comboBoxIPMode;
        private Label _labelIPMode;
        private Panel _panelDns;
        private Panel _panelRefreshIP;

        /// <summary>
        /// Its CheckedChanged is wired to EnableGatewayDNSChanged in InitializeComponent, so every
        /// change of Checked, whether by code or by the user, updates the setting and the dependent
        /// states.
        /// </summary>
        private CheckBox _checkBoxEnableGatewayDNS;
    }
}
