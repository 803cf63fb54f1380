/*
 * Exposes the Modbus connector parameters of one device object as editable components, and keeps
 * the I/O mapping parameters and access rights in line with the data exchange setting.
 * InitProperties builds one component per parameter id, each over its own parameter provider.
 * InitData then hands each component to the base LoadProperty under a property name. When data
 * exchange is off, the slave input and output mapping arrays are kept as connector parameters.
 * When it is on, those arrays are removed and the mapping goes through the exchange service. The
 * full constructor, LoadConfiguration and the DataExchangeEnable setter all lead into
 * OnDataExchangeChanged, which also switches which settings can be edited.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigurableComponent.ParameterProvider;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.ObjectModel;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    internal class FModbusConfigParser : BaseConfigParser
    {

        #region Private Variables
        /// <summary>
        /// Parameter ids in the connector. Each one is passed to NewConnParaProvider with the same
        /// value 2, and the data exchange switch uses the literal id 3 in InitProperties.
        /// </summary>
        private const long PARAM_ID_TRANSMISSION_MODE = 2L;
        private const long PARAM_ID_STATION_ID = 5L;
        private const long PARAM_ID_BAUD_RATE = 6L;
        private const long PARAM_ID_DATABITS_PARITY_STOPBITS = 7L;
        private const long PARAM_ID_DELAY_TIME_SET = 8L;
        private const long PARAM_ID_RETRY_COUNT = 9L;
        private const long PARAM_ID_ALARM_ENABLED = 11L;
        private const long PARAM_ID_CONNECTION_TIMEOUT = 70001L;
        private const long PARAM_ID_INPUT_IOMAPPING = 40001L;
        private const long PARAM_ID_OUTPUT_IOMAPPING = 40002L;
        private const long PARAM_ID_OP_MODE = 10000L;
        private const long PARAM_ID_AUTO_SCAN_ENABLE = 10001L;
        private const long PARAM_ID_CYCLE_TIME = 70000L;
        private const string PARAM_NAME_INPUT_IOMAPPING = "FunctionCardInput(Slave)";
        private const string PARAM_NAME_OUTPUT_IOMAPPING = "FunctionCardOutput(Slave)";
        /// <summary>
        /// Both slave mapping parameters use this type: an array of 100 WORD elements, indexed 0 to
        /// 99.
        /// </summary>
        private const string PARAM_TYPE__IN_OUT_IO_MAPPING = "std:ARRAY[0..99] OF WORD";

        /// <summary>
        /// Connector-level provider that adds, removes and looks up the two mapping parameters, and
        /// fetches the connector for the exchange service. Only the two-argument constructor
        /// creates it, and all of the mapping code uses it.
        /// </summary>
        private readonly FENLARIAConnectorParameterProvider _paramProvider;
        /// <summary>
        /// Kept in fields so OnDataExchangeChanged can change their access rights later. The
        /// DelayTime provider stays a local in InitProperties because its rights are never changed.
        /// </summary>
        private IParameterProvider _opModeParaProvider;
        private IParameterProvider _retryCountParaProvider;
        private IParameterProvider _cycleTimeParaProvider;
        private IParameterProvider _timeOutParaProvider;
        private IParameterProvider _stationIdParaProvider;
        private IParameterProvider _alarmEnabledParaProvider;
        private IParameterProvider _autoScanEnabledParaProvider;
        /// <summary>
        /// Backing store of DataExchangeEnable; its value decides which branch of
        /// OnDataExchangeChanged runs.
        /// </summary>
        private EnumComponent<DataExchange> _dataExchange;
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Order matters here. The components must exist before InitData loads them and before the
        /// item lists read their enumeration values. _paramProvider and DataExchangeService must be
        /// set before InitIOMappingData, because that call reaches the mapping code.
        /// </summary>
        public FModbusConfigParser(IDeviceObjectProvider devObjProvider, string devObjIdentifier)
            : base(devObjProvider, devObjIdentifier)
        {
            InitProperties(devObjProvider, devObjIdentifier);
            InitData();

            //BaudRate
            BaudRateItems = BaudRate.GetEnumerationValues();

            //TransMode
            TransModeItems = TransMode.GetEnumerationValues();

            //DataBitsParityStopBits
            DataBitsParityStopBitsItems = DataBitsParityStopBits.GetEnumerationValues();

            //OPMode
            OPModeItems = OPMode.GetEnumerationValues();
            _paramProvider = new FENLARIAConnectorParameterProvider(devObjProvider, devObjIdentifier, 2);

            InitModbusExchangeService();
            InitIOMappingData();
        }

        /// <summary>
        /// Builds and loads the components without a device object identifier; the item lists,
        /// _paramProvider and DataExchangeService stay unset.
        /// </summary>
        public FModbusConfigParser(IDeviceObjectProvider devObjProvider) : base(devObjProvider, null)
        {
            InitProperties(devObjProvider, null);
            InitData();
        }

        /// <summary>
        /// Same as the one-argument constructor, but also creates the exchange service from the
        /// given connector when one is passed.
        /// </summary>
        public FModbusConfigParser(IDeviceObjectProvider devObjProvider, IConnector connector) : base(devObjProvider, null)
        {
            InitProperties(devObjProvider, null);
            InitData();
            if (connector != null) InitModbusExchangeService(connector);
        }
        #endregion

        #region Override Members
        /// <summary>
        /// Setting the current state again does nothing. A real change stores Enable or Disable and
        /// calls OnDataExchangeChanged with isDataExchangeChanged true. Example: going from false
        /// to true writes Enable, removes parameters 40001 and 40002, adds the existing I/O mapping
        /// to the service, and makes OPMode, retry count, cycle time and timeout read-only.
        /// </summary>
        public bool DataExchangeEnable
        {
            get => _dataExchange.Value.Equals(DataExchange.Enable);
            set
            {
                DataExchange value2 = value ? DataExchange.Enable : DataExchange.Disable;
                if (!Equals(value2, _dataExchange.Value))
                {
                    _dataExchange.Value = value2;
                    OnDataExchangeChanged(value);
                }
            }
        }

        [RangeValidate]
        public IntComponent StationId { get; private set; }

        [RangeValidate]
        public UInt32Component AlarmEnabled { get; private set; }

        [RangeValidate]
        public UInt32Component DelayTime
        {
            get; private set;
        }

        [RangeValidate]
        public UInt32Component RretryCount { get; private set; }

        [RangeValidate]
        public UInt32Component CycleTime { get; private set; }

        [RangeValidate]
        public UInt32Component ConnectionTimeOut { get; private set; }

        public ObservableCollection<EnumerationClass> BaudRateItems { get; private set; }

        public ObservableCollection<EnumerationClass> TransModeItems { get; private set; }

        public ObservableCollection<EnumerationClass> DataBitsParityStopBitsItems { get; private set; }

        public ObservableCollection<EnumerationClass> OPModeItems
        {
            get; private set;
        }
        public UInt32Component AutoScanEnabled { get; private set; }
        public EnumerationComponent<EnumerationClass> BaudRate;

        public EnumerationComponent<EnumerationClass> TransMode;

        public EnumerationComponent<EnumerationClass> OPMode;

        public EnumerationComponent<EnumerationClass> DataBitsParityStopBits;
        /// <summary>
        /// Service of modbus exchange iomapping.
        /// Create when loading config file. (Contructors of this class)
        /// </summary>
        public IModbusExchangeService DataExchangeService { get; private set; }

        /// <summary>
        /// Each name is passed with its component to the base LoadProperty; _dataExchange is loaded
        /// under the public name DataExchangeEnable. InitProperties must run first, because it
        /// creates the components.
        /// </summary>
        protected override void InitData()
        {
            LoadProperty(BaudRate, "BaudRate");
            LoadProperty(TransMode, "TransMode");
            LoadProperty(DataBitsParityStopBits, "DataBitsParityStopBits");
            LoadProperty(DelayTime, "DelayTime");
            LoadProperty(_dataExchange, "DataExchangeEnable");
            LoadProperty(StationId, "StationId");
            LoadProperty(OPMode, "OPMode");
            LoadProperty(RretryCount, "RretryCount");
            LoadProperty(CycleTime, "CycleTime");
            LoadProperty(ConnectionTimeOut, "ConnectionTimeOut");
            LoadProperty(AlarmEnabled, "AlarmEnabled");
            LoadProperty(AutoScanEnabled, "AutoScanEnabled");
        }

        /// <summary>
        /// Every component wraps its own provider for one parameter id. Providers whose access
        /// rights change later are also stored in fields for SetParaAccessRight.
        /// </summary>
        protected override void InitProperties(IDeviceObjectProvider devObjProvider, string devObjIdentifier)
        {
            BaudRate = new EnumerationComponent<EnumerationClass>(NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_BAUD_RATE));
            DataBitsParityStopBits = new EnumerationComponent<EnumerationClass>(NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_DATABITS_PARITY_STOPBITS));

            TransMode = new EnumerationComponent<EnumerationClass>(NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_TRANSMISSION_MODE));
            _dataExchange = new EnumComponent<DataExchange>(NewConnParaProvider(devObjProvider, devObjIdentifier, 2, 3L));

            _stationIdParaProvider = NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_STATION_ID);
            StationId = new IntRangeComponent(_stationIdParaProvider);

            _opModeParaProvider = NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_OP_MODE);
            OPMode = new EnumerationComponent<EnumerationClass>(_opModeParaProvider);

            _retryCountParaProvider = NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_RETRY_COUNT);
            RretryCount = new UInt32Component(_retryCountParaProvider);

            _cycleTimeParaProvider = NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_CYCLE_TIME);
            CycleTime = new UInt32Component(_cycleTimeParaProvider);

            _timeOutParaProvider = NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_CONNECTION_TIMEOUT);
            ConnectionTimeOut = new UInt32Component(_timeOutParaProvider);

            IParameterProvider delayTimeParaProvider = NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_DELAY_TIME_SET);
            DelayTime = new UInt32Component(delayTimeParaProvider);

            _alarmEnabledParaProvider = NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_ALARM_ENABLED);
            AlarmEnabled = new UInt32Component(_alarmEnabledParaProvider);

            _autoScanEnabledParaProvider = NewConnParaProvider(devObjProvider, devObjIdentifier, 2, PARAM_ID_AUTO_SCAN_ENABLE);
            AutoScanEnabled = new UInt32Component(_autoScanEnabledParaProvider);
        }

        /// <summary>
        /// After the base reload, re-applies the mapping rules with isDataExchangeChanged false.
        /// Existing mapping data stays; only the access rights and any missing slave parameters are
        /// set.
        /// </summary>
        public override void LoadConfiguration()
        {
            base.LoadConfiguration();
            //Load I/O mapping parameters for exchange and slave idenpendently
            InitIOMappingData();
        }

        /// <summary>
        /// isDataExchangeChanged true means a real switch: slave parameters are re-added even if
        /// present, and exchange mappings are removed or added. False, the load path, only adds
        /// missing slave parameters and leaves the service alone. Access rights are set in both
        /// cases.
        /// </summary>
        private void OnDataExchangeChanged(bool value, bool isDataExchangeChanged = true)
        {
            // Disabled: station id gets AllAccess, and the exchange settings (mode, retry, cycle,
            // timeout, alarm, auto scan) get NoAccess.
            if (!value)
            {
                AddSlaveIOMappingParams(isDataExchangeChanged);
                RemoveExchangeIOMapping(isDataExchangeChanged);

                SetParaAccessRight(_opModeParaProvider, AccessRight.NoAccess);
                SetParaAccessRight(_retryCountParaProvider, AccessRight.NoAccess);
                SetParaAccessRight(_cycleTimeParaProvider, AccessRight.NoAccess);
                SetParaAccessRight(_timeOutParaProvider, AccessRight.NoAccess);
                SetParaAccessRight(_stationIdParaProvider, AccessRight.AllAccess);
                SetParaAccessRight(_alarmEnabledParaProvider, AccessRight.NoAccess);
                SetParaAccessRight(_autoScanEnabledParaProvider, AccessRight.NoAccess);
            }
            else
            {
                // Enabled: mode, retry, cycle and timeout become read-only, alarm and auto scan
                // become editable, and station id gets NoAccess.
                RemoveSlaveIOMappingParams(isDataExchangeChanged);
                AddExchangeIOMapping(isDataExchangeChanged);

                SetParaAccessRight(_opModeParaProvider, AccessRight.Readonly);
                SetParaAccessRight(_retryCountParaProvider, AccessRight.Readonly);
                SetParaAccessRight(_cycleTimeParaProvider, AccessRight.Readonly);
                SetParaAccessRight(_timeOutParaProvider, AccessRight.Readonly);
                SetParaAccessRight(_stationIdParaProvider, AccessRight.NoAccess);
                SetParaAccessRight(_alarmEnabledParaProvider, AccessRight.AllAccess);
                SetParaAccessRight(_autoScanEnabledParaProvider, AccessRight.AllAccess);
            }
        }

        /// <summary>
        /// Applies the right on both sides of the provider: the one read with true (alCurOffLine)
        /// and the one read with false (alCurOnLine). Each side is written only where its current
        /// right differs.
        /// </summary>
        private void SetParaAccessRight(IParameterProvider paraProvider, AccessRight accessRight)
        {
            AccessRight alCurOffLine;
            paraProvider.GetAccessRight(true, out alCurOffLine);
            if (!alCurOffLine.Equals(accessRight))
            {
                paraProvider.SetAccessRight(true, accessRight);
            }

            AccessRight alCurOnLine;
            paraProvider.GetAccessRight(false, out alCurOnLine);
            if (!alCurOnLine.Equals(accessRight))
            {
                paraProvider.SetAccessRight(false, accessRight);
            }
        }

        /// <summary>
        /// On a switch, both arrays are added unconditionally; on load, each is added only if it is
        /// missing. Both get AllAccess and an empty default, with input on 40001 and output on
        /// 40002.
        /// </summary>
        private void AddSlaveIOMappingParams(bool isDataExchangeChanged)
        {
            if (isDataExchangeChanged || !_paramProvider.ContainsParameter(PARAM_ID_INPUT_IOMAPPING))
            {
                _paramProvider.AddConnectorParameter(2, PARAM_ID_INPUT_IOMAPPING, PARAM_NAME_INPUT_IOMAPPING, string.Empty, AccessRight.AllAccess, AccessRight.AllAccess, ChannelType.Input, PARAM_TYPE__IN_OUT_IO_MAPPING);
            }
            if (isDataExchangeChanged || !_paramProvider.ContainsParameter(PARAM_ID_OUTPUT_IOMAPPING))
            {
                _paramProvider.AddConnectorParameter(2, PARAM_ID_OUTPUT_IOMAPPING, PARAM_NAME_OUTPUT_IOMAPPING, string.Empty, AccessRight.AllAccess, AccessRight.AllAccess, ChannelType.Output, PARAM_TYPE__IN_OUT_IO_MAPPING);
            }

        }
        /// <summary>
        /// Only on a real switch; on load, existing parameters are left in place.
        /// </summary>
        private void RemoveSlaveIOMappingParams(bool isDataExchangeChanged)
        {
            if (isDataExchangeChanged)
            {
                _paramProvider.RemoveConnectorParameter(PARAM_ID_INPUT_IOMAPPING);
                _paramProvider.RemoveConnectorParameter(PARAM_ID_OUTPUT_IOMAPPING);
            }
        }

        /// <summary>
        /// Passes the connector fetched with true, plus the switch flag, to the service. Nothing
        /// happens on load.
        /// </summary>
        private void AddExchangeIOMapping(bool isDataExchangeChanged)
        {
            if (isDataExchangeChanged)
            {
                DataExchangeService.AddExistingIOMapping(_paramProvider.GetConnector(true), isDataExchangeChanged);
            }
        }

        private void RemoveExchangeIOMapping(bool isDataExchangeChanged)
        {
            if (isDataExchangeChanged)
            {
                DataExchangeService.RemoveAllIOMapping(_paramProvider.GetConnector(true));
            }
        }

        /// <summary>
        /// Builds the service from the device object read for this identifier, with the value 2
        /// that every parameter provider also receives.
        /// </summary>
        private void InitModbusExchangeService()
        {
            IDeviceObject connectorPar = DevObjProvider.GetDeviceObjectToRead(DevObjIdentifier, false);
            IModbusExchangeService svr = new ModbusExchangeServiceCreator().CreateModbusExchangeService(connectorPar, 2);
            DataExchangeService = svr;
        }

        /// <summary>
        /// Same as the other overload, but the service is created from the passed connector instead
        /// of the value 2.
        /// </summary>
        private void InitModbusExchangeService(IConnector connector)
        {
            IDeviceObject connectorPar = DevObjProvider.GetDeviceObjectToRead(DevObjIdentifier, false);
            IModbusExchangeService svr = new ModbusExchangeServiceCreator().CreateModbusExchangeService(connectorPar, connector);
            DataExchangeService = svr;
        }

        /// <summary>
        /// UI should not use this method.
        /// The plugin will use this method to reassign checksum of iomapping data.
        /// </summary>
        public void ReassignCheckSum()
        {
            // Uses the same connector, GetConnector(true), as the add and remove mapping calls.
            DataExchangeService.AssignCheckSum(_paramProvider.GetConnector(true));
        }

        /// <summary>
        /// Runs the rules for the stored data exchange value without treating it as a switch.
        /// </summary>
        private void InitIOMappingData()
        {
            OnDataExchangeChanged(_dataExchange.Value.Equals(DataExchange.Enable), false);
        }

        #endregion 
    }
}
