/*
 * Wraps the slave connector's address, response timeout and device type as configurable
 * components. Each component is bound through a ConnectorParameterProvider to the master/slave
 * connector id and its own parameter id. The constructor builds all three, reads the device-type
 * choices from the enumeration component, and then loads each value. Each loaded component is
 * registered in _subComponents under a fixed name; LoadConfiguration then delegates to the
 * inherited LoadConfigData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComMasterSlave
{
    public class ComSlaveConfig : BoolComponent
    {
        #region Private Fields
        private UInt32Component _slaveAddress;
        private UInt32Component _responseTimeout;
        #endregion

        #region Public properties
        public UInt32Component SlaveAddress
        {
            get { return _slaveAddress; }
            set { _slaveAddress = value; }
        }

        public UInt32Component ResponseTimeout
        {
            get { return _responseTimeout; }
            set { _responseTimeout = value; }
        }

        /// <summary>
        /// 设备类型可选项
        /// </summary>
        public ObservableCollection<EnumerationClass> DeviceTypeItems { get; }
        #endregion
        /// <summary>
        /// 设备类型
        /// </summary>
        public EnumerationComponent<EnumerationClass> DeviceType;

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="devObjProvider">设备提供者</param>
        /// <param name="devObjIdentifier">设备唯一标识</param>
        public ComSlaveConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier)
            : base(null)
        {
            // The dictionary must exist before InitData, because LoadProperty writes into it.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            SlaveAddress = new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                ComMasterSlaveConstants.COM_MASTER_SLAVE_CONNECTOR_ID, ComMasterSlaveConstants.PARAM_ID_SLAVE_ADDRESS, null));
            ResponseTimeout = new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                ComMasterSlaveConstants.COM_MASTER_SLAVE_CONNECTOR_ID, ComMasterSlaveConstants.PARAM_ID_RESPONSE_TIMEOUT, null));
            DeviceType = new EnumerationComponent<EnumerationClass>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                ComMasterSlaveConstants.COM_MASTER_SLAVE_CONNECTOR_ID, ComMasterSlaveConstants.PARAM_ID_DEVICE_TYPE, null));
            // The list of choices is read once, at construction, from the device-type component's
            // enumeration values.
            DeviceTypeItems = DeviceType.GetEnumerationValues();
            // Runs last, so all three components already exist when they are loaded and
            // registered.
            InitData();
        }
        
        #endregion

        #region Private and Protected method
        /// <summary>
        /// Init
        /// </summary>
        private void InitData()
        {
            LoadProperty<uint>(_slaveAddress, "SlaveAddress");
            LoadProperty<uint>(_responseTimeout, "ResponseTimeout");
            LoadProperty<int>(DeviceType, "DeviceType");
        }

        protected bool LoadProperty<T>(IConfigurableComponent<T> property, string propertyName)
            where T : struct
        {
            // The component is registered even when loading fails; the caller only learns of the
            // failure through the return value, and InitData ignores it.
            bool success = property.LoadConfigData();
            if (_subComponents.ContainsKey(propertyName))
            {
                // A repeated name replaces the earlier component instead of throwing, which
                // Dictionary.Add would do for a duplicate key.
                _subComponents[propertyName] = property;
                return success;
            }
            _subComponents.Add(propertyName, property);
            return success;
        }
        #endregion

        public void LoadConfiguration()
        {
            LoadConfigData();
        }
    }
}
