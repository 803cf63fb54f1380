/*
 * Edits the settings of a Modbus TCP slave connection. TCPMasterSlaveVM wraps a TCPSlaveConfig
 * loaded for the connector's device, mirrors its values in bindable properties, and writes each
 * edit straight back to the matching configuration property. TCPSlaveGeneralPage creates the view
 * model as its DataContext in Initialize, forwards Reload to it, and locks its editors while the
 * device is online. The constructor only loads the configuration and builds the device-type list.
 * Reload must run before the bound fields show stored values and before address edits reach the
 * configuration.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave
{
    public class TCPMasterSlaveVM : ValidatableObservableObject, IDisposable
    {
        private IConnectorContext _connectorContext;
        /// <summary>
        /// Created from the device's project handle and object id, and disposed in Dispose together
        /// with the configuration it feeds.
        /// </summary>
        private ConnectorEditorObjectProvider _deviceObjProvider;

        private TCPSlaveConfig _tcpSlaveConfig;
        private string _selectDeviceType;
        private IpAddressViewModel _ipAddressControl;
        private uint? _slaveAddress;
        private uint? _portValue;
        private uint? _responseTimeout;
        private bool _isAutoReconnectSelected;

        public ObservableCollection<string> DeviceTypeItems { get; set; } = new ObservableCollection<string>();


        public TCPMasterSlaveVM(IConnectorContext connectorContext)
        {
            this._connectorContext = connectorContext;
            var device = _connectorContext.GetDevice(false);
            _deviceObjProvider = new ConnectorEditorObjectProvider(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid, _connectorContext.GetConnectorEditorFrame());

            // LoadConfiguration must run before anything below reads the stored values.
            _tcpSlaveConfig = new TCPSlaveConfig(_deviceObjProvider, null);
            _tcpSlaveConfig.LoadConfiguration();

            // Fills DeviceTypeItems once from the configuration's device types; InitializeData
            // later maps the stored DeviceType to one of these entries.
            Utility.BuildUpCollection(this.DeviceTypeItems, this.TCPSlaveConfig.DeviceTypeItems);
            // The stored address is wrapped in brackets, so Substring(1, Length - 2) drops the
            // first and last character, e.g. "[a,b,c,d]" becomes "a,b,c,d", before the parts are
            // converted.
            IPAddressControl = new IpAddressViewModel(ConvertFromIECAddress(this.TCPSlaveConfig.IpAddress.Value.Substring(1, TCPSlaveConfig.IpAddress.Value.Length - 2)));
        }

        /// <summary>
        /// Re-reads the stored configuration and pushes it into the bound properties; each property
        /// setter then writes the same value back to the configuration.
        /// </summary>
        public void Reload()
        {
            this.TCPSlaveConfig.LoadConfiguration();
            this.InitializeData();
        }
        private void InitializeData()
        {
            // Picks the entry of DeviceTypeItems that corresponds to the stored DeviceType; the
            // SelectDeviceType setter maps it back to a DDF value only if the selection changed.
            this.SelectDeviceType = Utility.GetCollectionSelection(DeviceTypeItems, this.TCPSlaveConfig.DeviceTypeItems, this.TCPSlaveConfig.DeviceType);
            this.SlaveAddress = this.TCPSlaveConfig.SlaveAddress.Value;
            this.PortValue = this.TCPSlaveConfig.PortValue.Value;
            this.ResponseTimeout = this.TCPSlaveConfig.ResponseTimeout.Value;
            this.IsAutoReconnectSelected = this.TCPSlaveConfig.IsAutoReconnectSelected.Value;

            // Updates the existing IpAddressViewModel through SetAddress instead of assigning a
            // new one, so the instance bound to IPAddressControl stays the same.
            IPAddressControl.SetAddress(ConvertFromIECAddress(this.TCPSlaveConfig.IpAddress.Value.Substring(1, TCPSlaveConfig.IpAddress.Value.Length - 2)));
            // Address edits are written back only once this subscription exists, which first
            // happens on Reload.
            IPAddressControl.AddressChanged += IPAddressControl_AddressChanged;
        }

        private void IPAddressControl_AddressChanged(object sender, EventArgs e)
        {
            IPAddressControl = sender as IpAddressViewModel;
            // Adds back the brackets that are stripped on load, so the stored value keeps the
            // "[...]" form.
            this.TCPSlaveConfig.IpAddress.Value = "[" + IPAddressControl.AddressText + "]";
        }

        /// <summary>
        /// Splits on commas and converts the first four parts with Utility.ConvertFromIECValue,
        /// rejoining them with commas; parts after the fourth are dropped, and fewer than four
        /// parts make the array indexing throw.
        /// </summary>
        private string ConvertFromIECAddress(string address)
        {
            string[] splitAddress = address.Split(',');

            string first = PelreLin.FenlaRex.ModbusEditor.Common.Utility.ConvertFromIECValue(splitAddress[0]);
            string second = PelreLin.FenlaRex.ModbusEditor.Common.Utility.ConvertFromIECValue(splitAddress[1]);
            string third = PelreLin.FenlaRex.ModbusEditor.Common.Utility.ConvertFromIECValue(splitAddress[2]);
            string fourth = PelreLin.FenlaRex.ModbusEditor.Common.Utility.ConvertFromIECValue(splitAddress[3]);
            var resultValue = string.Join(",", new string[] { first, second, third, fourth });

            return resultValue;
        }

        public TCPSlaveConfig TCPSlaveConfig
        {
            get { return _tcpSlaveConfig; }
            set { Set(ref _tcpSlaveConfig, value); }
        }
        public string SelectDeviceType
        {
            get { return _selectDeviceType; }
            set
            {
                // Assigning the same name does nothing, so reloading an unchanged selection does
                // not rewrite DeviceType.
                if (_selectDeviceType != value)
                {
                    Set(ref _selectDeviceType, value);
                    // Translates the visible name shown in the combo box into the matching entry's
                    // DDFValue, the form kept in the configuration.
                    this.TCPSlaveConfig.DeviceType.Value = this.TCPSlaveConfig.DeviceTypeItems.Where(item => item.VisibleName.Equals(value)).FirstOrDefault().DDFValue;
                }
            }
        }
        public IpAddressViewModel IPAddressControl
        {
            get { return _ipAddressControl; }
            set
            {
                if (this._ipAddressControl != value)
                {
                    this._ipAddressControl = value;
                    this.RaisePropertyChanged("IPAddressControl");
                }
            }
        }
        public uint? SlaveAddress
        {
            get { return _slaveAddress; }
            set
            {
                // Writes through to the configuration only when a number is present; a cleared
                // field keeps the last stored value while ValidateSlaveAddress reports it as
                // empty.
                Set(ref _slaveAddress, value);
                if (value.HasValue)
                {
                    this.TCPSlaveConfig.SlaveAddress.Value = value.Value;
                }
            }
        }

        [PropertyValidate("SlaveAddress")]
        public string ValidateSlaveAddress(uint? newValue)
        {
            // Return non-empty string when validation invalid
            if (!newValue.HasValue)
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return string.Empty;
        }

        /// <summary>
        /// Upper bound for the slave address editor, taken as the largest value in the
        /// configuration property's Range; SlaveAddressMinVal takes the smallest.
        /// </summary>
        public uint SlaveAddressMaxVal
        {
            get
            {
                return this.TCPSlaveConfig.SlaveAddress.Range.Max();
            }
        }
        public uint SlaveAddressMinVal
        {
            get
            {
                return this.TCPSlaveConfig.SlaveAddress.Range.Min();

            }
        }
        public uint? PortValue
        {
            get { return _portValue; }
            set
            {
                // Same write-through rule as SlaveAddress: null leaves the stored port unchanged.
                Set(ref _portValue, value);
                if (value.HasValue)
                {
                    this.TCPSlaveConfig.PortValue.Value = value.Value;
                }
            }
        }

        [PropertyValidate("PortValue")]
        public string ValidatePortValue(uint? newValue)
        {
            // Return non-empty string when validation invalid
            if (!newValue.HasValue)
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return string.Empty;
        }

        /// <summary>
        /// Bounds for the timeout editor, read from the configuration property's Range like the
        /// slave address bounds.
        /// </summary>
        public uint ResponseTimeoutMinVal
        {
            get
            {
                return this.TCPSlaveConfig.ResponseTimeout.Range.Min();
            }
        }
        public uint ResponseTimeoutMaxVal
        {
            get
            {
                return this.TCPSlaveConfig.ResponseTimeout.Range.Max();
            }
        }
        public uint? ResponseTimeout
        {
            get { return _responseTimeout; }
            set
            {
                // Null leaves the stored timeout unchanged.
                Set(ref _responseTimeout, value);
                if (value.HasValue)
                {
                    this.TCPSlaveConfig.ResponseTimeout.Value = value.Value;
                }
            }
        }

        [PropertyValidate("ResponseTimeout")]
        public string ValidateResponseTimeout(uint? newValue)
        {
            // Return non-empty string when validation invalid
            if (!newValue.HasValue)
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return string.Empty;
        }
        public bool IsAutoReconnectSelected
        {
            get { return _isAutoReconnectSelected; }
            set
            {
                Set(ref _isAutoReconnectSelected, value);
                // Unlike the nullable fields, every assignment is written back, including the one
                // made during Reload.
                this.TCPSlaveConfig.IsAutoReconnectSelected.Value = value;
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Guards against disposing twice; after disposal the provider and configuration fields are
        /// null.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Releases the provider before the configuration that was constructed with it.
                    _deviceObjProvider.Dispose();
                    _deviceObjProvider = null;
                    _tcpSlaveConfig.Dispose();
                    _tcpSlaveConfig = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Interaction logic for TCPMasterSlaveGeneralPage.xaml
    /// </summary>
    public partial class TCPSlaveGeneralPage : UserControl, IConfigPage
{
public TCPMasterSlaveVM TcpMasterSlaveVM;
public TCPSlaveGeneralPage()
{
InitializeComponent();
}
public void Initialize(IConnectorContext connectorContext)
{
// Each call builds a new view model from the connector context; Reload must follow to fill its
// fields.
this.DataContext = new TCPMasterSlaveVM(connectorContext);
}
public void Reload()
{
// Does nothing until Initialize has set a TCPMasterSlaveVM as DataContext.
var vm = this.DataContext as TCPMasterSlaveVM;
if (vm != null)
vm.Reload();
}
public void SetOnlineStatus(bool isOnline)
{
// While online, all six editors are disabled so the settings cannot be changed; going offline
// enables them again.
if (isOnline)
{
numericupdown1.IsEnabled = false;
ResponseTimeout_NumericUpDown.IsEnabled = false;
Port_NumericUpDown.IsEnabled = false;
device_type_comboBox.IsEnabled = false;
IP_IpAddressControl.IsEnabled = false;
Reconnect_CheckBox.IsEnabled = false;
}
else
{
numericupdown1.IsEnabled = true;
ResponseTimeout_NumericUpDown.IsEnabled = true;
Port_NumericUpDown.IsEnabled = true;
device_type_comboBox.IsEnabled = true;
IP_IpAddressControl.IsEnabled = true;
Reconnect_CheckBox.IsEnabled = true;
}
}
}
}
