using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave
{
    /// <summary>
    /// Represents the TCPSlaveConfig.
    /// </summary>
    public class TCPSlaveConfig : BoolComponent
    {
        /// <summary>
        /// Creates a new instance of the <see cref="TCPSlaveConfig"/> class.
        /// </summary>
        /// <param name="devObjProvider">The device object provider.</param>
        /// <param name="devObjIdentifier">The device object identifier.</param>
        public TCPSlaveConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(null)
        {
            // The dictionary must exist before InitData runs, because LoadProperty writes every
            // sub component into it.
            _subComponents = new Dictionary<string, IConfigurableComponent>();

            // Every component reads and writes a parameter of the same connector on the device
            // object, so the parameter id alone tells the fields apart.
            DeviceType = new EnumerationComponent<EnumerationClass>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID, TCPMasterSlaveConstants.PARAM_ID_DEVICE_TYPE));
            // Taken once from the component here, so the list stays the same instance for bindings
            // even after LoadConfiguration reloads the values.
            DeviceTypeItems = DeviceType.GetEnumerationValues();
            SlaveAddress = new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID, TCPMasterSlaveConstants.PARAM_ID_SLAVE_ADDRESS));
            PortValue = new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID, TCPMasterSlaveConstants.PARAM_ID_PORT));
            ResponseTimeout = new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID, TCPMasterSlaveConstants.PARAM_ID_RESPONSETIMEOUT));
            IsAutoReconnectSelected = new BoolComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID, TCPMasterSlaveConstants.PARAM_ID_AUTO_RECCONECT));
            IpAddress = new StringComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID, TCPMasterSlaveConstants.PARAM_ID_IPADRESS));

            // Runs last, after every component field is set, since InitData passes the backing
            // fields to LoadProperty.
            InitData();
        }
        /// <summary>
        /// LoadConfiguration for TCPSlaveConfig.
        /// </summary>
        public void LoadConfiguration()
        {
            // Reloads the values through the base class, which sees the components that InitData
            // registered under their property names.
            LoadConfigData();
        }

        /// <summary>
        /// Gets the DeviceType;TCP Master Slave, TCP Slave;.
        /// </summary>
        public ObservableCollection<EnumerationClass> DeviceTypeItems
        {
            get;
        }
        /// <summary>
        /// Gets or sets the device type.
        /// <value>
        /// Gets the device Type.
        /// </value>
        /// </summary>
        public EnumerationComponent<EnumerationClass> DeviceType;

        private UInt32Component _slaveAddress;
        /// <summary>
        /// Gets or sets the slave address.
        /// </summary>
        /// <value>
        /// The slave address.
        /// </value>
        public UInt32Component SlaveAddress
        {
            get { return _slaveAddress; }
            set { _slaveAddress = value; }
        }
        private UInt32Component _portValue;
        /// <summary>
        /// Gets or sets the port value.
        /// </summary>
        /// <value>
        /// The port value.
        /// </value>
        public UInt32Component PortValue
        {
            get { return _portValue; }
            set { _portValue = value; }
        }

        private UInt32Component _responseTimeout;
        /// <summary>
        /// Gets or sets the response timeout.
        /// </summary>
        /// <value>
        /// The response timeout.
        /// </value>
        public UInt32Component ResponseTimeout
        {
            get { return _responseTimeout; }
            set { _responseTimeout = value; }
        }

        /// <summary>
        /// Gets or sets whether auto reconnect is selected.
        /// </summary>
        public BoolComponent IsAutoReconnectSelected
        {
            get { return _isAutoReconnectSelected; }
            set { _isAutoReconnectSelected = value; }
        }
        private BoolComponent _isAutoReconnectSelected;
        private StringComponent _ipAddress;
        /// <summary>
        /// Determines the Ip address.
        /// </summary>
        public StringComponent IpAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        /// <summary>
        /// Initializes the sub components, to configure.
        /// </summary>
        private void InitData()
        {
            // Each name is the key in the sub component dictionary and matches the public member
            // that holds the component.
            LoadProperty(DeviceType, "DeviceType");
            LoadProperty(_slaveAddress, "SlaveAddress");
            LoadProperty(_portValue, "PortValue");
            LoadProperty(_responseTimeout, "ResponseTimeout");
            LoadProperty(_isAutoReconnectSelected, "IsAutoReconnectSelected");
            LoadProperty(_ipAddress, "IpAddress");
        }

        /// <summary>
        /// Loads the Component configuration property.
        /// </summary>
        /// <typeparam name="T">
        /// The value type of the property.
        /// </typeparam>
        /// <param name="property">
        /// Gets the property.
        /// </param>
        /// <param name="propertyName">
        /// Gets the property name.
        /// </param>
        /// <returns>
        /// True if the component property is loaded.
        /// </returns>
        protected bool LoadProperty<T>(IConfigurableComponent<T> property, string propertyName)
        {
            // Loading happens before the component is registered, so a component whose load fails
            // is still stored and the failure only shows in the result.
            bool isConfigLoaded = property.LoadConfigData();
            // Calling this again with a name already present replaces the stored component instead
            // of adding a second entry, so Add never throws for a repeated name.
            if (_subComponents.ContainsKey(propertyName))
            {
                _subComponents[propertyName] = property;
                return isConfigLoaded;
            }

            _subComponents.Add(propertyName, property);
            return isConfigLoaded;
        }
    }
}
