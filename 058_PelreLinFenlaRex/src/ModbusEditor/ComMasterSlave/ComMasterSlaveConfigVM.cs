/*
 * A view model that sits between the COM slave page and a ComSlaveConfig model read from the
 * connector's device object. The constructor builds the object provider and the config, loads the
 * config and copies its device type list into DeviceTypeItems. The bound properties stay at their
 * defaults until Reload runs, which reloads the config and then copies its values into them. Each
 * property setter writes back to the config only when the value is set and in range. The matching
 * PropertyValidate methods return the messages the page shows. Dispose releases the config and
 * then the provider.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.ObjectModel;
using System.Linq;


namespace PelreLin.FenlaRex.ModbusEditor.ComMasterSlave
{
    public class ComMasterSlaveConfigVM : ValidatableObservableObject, IDisposable
    {
        #region private member
        private IConnectorContext _connectorContext = null;
        private ConnectorEditorObjectProvider _deviceObjProvider = null;

        private ComSlaveConfig _comSlaveConfig = null;

        private string _selectDeviceType = default(string);
        private uint? _responseTimeout = default(uint?);
        private uint? _slaveAddress = default(uint?);

        public ObservableCollection<String> DeviceTypeItems { get; set; } = new ObservableCollection<String>();

        #endregion

        public ComMasterSlaveConfigVM(IConnectorContext connectorContext)
        {
            this._connectorContext = connectorContext;

            var deviceObj = _connectorContext.GetDevice(false);

            // The provider is built from the device's project handle and object GUID plus the
            // editor frame; this view model owns it and disposes it.
            this._deviceObjProvider = new ConnectorEditorObjectProvider(deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid, this._connectorContext.GetConnectorEditorFrame());

            this._comSlaveConfig = new ComSlaveConfig(this._deviceObjProvider, null);
            // The config is loaded here so its DeviceTypeItems hold data when they are copied into
            // the display list on the next line.
            this._comSlaveConfig.LoadConfiguration();

            // The display list is filled only once, so Reload refreshes the values but not the
            // list of device types.
            Utility.BuildUpCollection(DeviceTypeItems, this.ComSlaveConfig.DeviceTypeItems);
        }

        public void Reload()
        {
            // The config must be loaded before InitializeData so the properties copy fresh values
            // rather than stale ones.
            this.ComSlaveConfig.LoadConfiguration();
            this.InitializeData();
        }

        private void InitializeData()
        {
            // This picks the display string that matches the config's current DeviceType from the
            // two parallel collections.
            this.SelectDeviceType = Utility.GetCollectionSelection(DeviceTypeItems, this.ComSlaveConfig.DeviceTypeItems, this.ComSlaveConfig.DeviceType);

            // The value is assigned through the property setter, so it passes the same range check
            // as user input before it reaches the config.
            this.ResponseTimeout = (uint)this.ComSlaveConfig.ResponseTimeout.Value;
            this.SlaveAddress = (uint)this.ComSlaveConfig.SlaveAddress.Value;
        }

        #region properties
        public ComSlaveConfig ComSlaveConfig
        {
            get { return _comSlaveConfig; }
            set { Set(ref _comSlaveConfig, value); }
        }

        public string SelectDeviceType
        {
            get { return _selectDeviceType; }
            set
            {
                if (_selectDeviceType != value)
                {
                    // The chosen text must equal some item's VisibleName; that item's DDFValue is
                    // stored in the config before the local field changes.
                    this.ComSlaveConfig.DeviceType.Value = this.ComSlaveConfig.DeviceTypeItems.Where(item => item.VisibleName.Equals(value)).FirstOrDefault<EnumerationClass>().DDFValue;

                    Set(ref _selectDeviceType, value);
                }
            }
        }

        public uint ResponseTimeoutMinVal
        {
            // The bounds come from the config's Range on each read, so they follow the latest
            // loaded configuration.
            get { return this.ComSlaveConfig.ResponseTimeout.Range.Min(); }
        }

        public uint ResponseTimeoutMaxVal
        {
            get { return this.ComSlaveConfig.ResponseTimeout.Range.Max(); }
        }

        public uint? ResponseTimeout
        {
            get { return _responseTimeout; }
            set
            {
                if (value.HasValue)
                {
                    if (!Object.Equals(_responseTimeout, value))
                    {
                        // A value outside the range is still kept in the field below, so the view
                        // shows it and validation flags it. For a range of 1 to 10, entering 0
                        // leaves the config unchanged while ValidateResponseTimeout returns the
                        // scope message.
                        if ((value >= ResponseTimeoutMinVal) && (value <= ResponseTimeoutMaxVal))
                        {
                            this.ComSlaveConfig.ResponseTimeout.Value = value.Value;
                        }
                    }
                }

                Set(ref _responseTimeout, value);
            }
        }

        [PropertyValidate("ResponseTimeout")]
        public string ValidateResponseTimeout(uint? newValue)
        {
            if (!newValue.HasValue)
            {
                // An empty input gives the not-empty message; an empty string at the end means the
                // value is valid.
                return PelreLin.FenlaRex.ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            else if (newValue < ResponseTimeoutMinVal || newValue > ResponseTimeoutMaxVal)
            {
                // The message is formatted with the current minimum and maximum as its two
                // arguments.
                return string.Format(PelreLin.FenlaRex.ControlLib.Resources.VALUE_SCOPE, ResponseTimeoutMinVal, ResponseTimeoutMaxVal);
            }


            return string.Empty;
        }

        /// <summary>
        /// Gets the Slave address max value.
        /// </summary>
        /// <value>
        /// The slave address maximum value.
        /// </value>
        public uint SlaveAddressMaxVal
        {
            get { return this.ComSlaveConfig.SlaveAddress.Range.Max(); }
        }

        /// <summary>
        /// Gets the slave address smallest value.
        /// </summary>
        /// <value>
        /// The slave address smallest value.
        /// </value>
        public uint SlaveAddressMinVal
        {
            get { return this.ComSlaveConfig.SlaveAddress.Range.Min(); }
        }

        /// <summary>
        /// Gets or sets the slave address.
        /// </summary>
        /// <value>
        /// The slave address.
        /// </value>
        public uint? SlaveAddress
        {
            get { return _slaveAddress; }
            set
            {
                if (value.HasValue)
                {
                    if (!Object.Equals(_slaveAddress, value))
                    {
                        // This is the same rule as ResponseTimeout: only a changed value inside
                        // the range from SlaveAddressMinVal to SlaveAddressMaxVal is written to
                        // the config.
                        if ((value >= SlaveAddressMinVal) && (value <= SlaveAddressMaxVal))
                        {
                            this.ComSlaveConfig.SlaveAddress.Value = value.Value;
                        }
                    }
                }

                Set(ref _slaveAddress, value);
            }
        }

        [PropertyValidate("SlaveAddress")]
        public string ValidateSlaveAddress(uint? newValue)
        {
            if (!newValue.HasValue)
            {
                return PelreLin.FenlaRex.ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            else if (newValue < SlaveAddressMinVal || newValue > SlaveAddressMaxVal)
            {
                // The message is formatted with the current minimum and maximum as its two
                // arguments.
                return string.Format(PelreLin.FenlaRex.ControlLib.Resources.VALUE_SCOPE, SlaveAddressMinVal, SlaveAddressMaxVal);
            }


            return string.Empty;
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a second call a no-op. After disposal ComSlaveConfig is null, so
            // the properties that read it must not be used.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The config is released before the provider it was built on.
                    _comSlaveConfig.Dispose();
                    _comSlaveConfig = null;

                    _deviceObjProvider.Dispose();
                    _deviceObjProvider = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
