/*
 * View model for the TCP slave config page, adding TCP port and station ID to the shared serial
 * slave view model. Initialize builds an object provider for the connector's device, loads a
 * TCPSlaveStandaloneConfig, caches the two values, and then fills the shared data. Reload loads
 * again and assigns through the setters instead. Each setter writes a non-null changed value into
 * the config before updating its field, and the validators reject null.
 */
using System;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.ModbusEditor.TCPSlave
{
    using PelreLin.FenlaRex.ModbusEditor.ComSlave;

    class TCPSlaveConfigVM : ComSlaveConfigVM
    {
        private IConnectorContext _connectorContext;

        private ConnectorEditorObjectProvider _deviceObjProvider;

        public TCPSlaveConfigVM(IConnectorContext connectorContext)
            : base(connectorContext)
        {
            _connectorContext = connectorContext;
        }

        public override void Initialize()
        {
            var devObj = _connectorContext.GetDevice(false);
            _deviceObjProvider = new ConnectorEditorObjectProvider(devObj.MetaObject.ProjectHandle, devObj.MetaObject.ObjectGuid, _connectorContext.GetConnectorEditorFrame());

            // Connector 2 and parameter 2000 select the slave address information that this config
            // loads.
            _standaloneConfig = new TCPSlaveStandaloneConfig(_deviceObjProvider, null);

            _standaloneConfig.Initialize(TCPSlaveConstants.TCP_SLAVE_CONNECTOR_ID, TCPSlaveConstants.PARAM_ID_SLAVE_ADDRESS_INFORMATION);
            _standaloneConfig.LoadConfiguration();

            // Fields are written directly here, so neither the setters' write-back into the config
            // nor Set runs during first load.
            _tcpPort = (_standaloneConfig as TCPSlaveStandaloneConfig).TCPPort.Value;

            _stationID = (_standaloneConfig as TCPSlaveStandaloneConfig).StationID.Value;

            this.InitializeData(_standaloneConfig);
        }

        public override void Reload()
        {
            _standaloneConfig.LoadConfiguration();

            this.TCPPort = (_standaloneConfig as TCPSlaveStandaloneConfig).TCPPort.Value;

            this.StationID = (_standaloneConfig as TCPSlaveStandaloneConfig).StationID.Value;

            this.InitializeData(_standaloneConfig);
        }

        private ushort? _tcpPort;
        public ushort? TCPPort
        {
            get { return _tcpPort; }
            set
            {
                // A null value is never written to the config but is still stored, so the empty
                // field stays visible and ValidateTCPPort reports it. Comparing the field with the
                // value avoids writing an unchanged port.
                if (value != null && !Object.Equals(_tcpPort, value))
                {
                    (this.StandaloneConfig as TCPSlaveStandaloneConfig).TCPPort.Value = (ushort)value;
                }
                    
                Set(ref _tcpPort, value);
            }
        }

        [PropertyValidate("TCPPort")]
        public string ValidateTCPPort(ushort? newValue)
        {
            if (newValue == null)
            {
                return PelreLin.FenlaRex.ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            // An empty string means the value passed validation.
            return string.Empty;
        }

        private ushort? _stationID;
        public ushort? StationID
        {
            get { return _stationID; }
            set
            {
                // Follows the same rule as TCPPort: null is kept in the field but never written
                // into the config parameter.
                if (value != null && !Object.Equals(_stationID, value))
                {
                    (this.StandaloneConfig as TCPSlaveStandaloneConfig).StationID.Value = (ushort)value;
                }

                Set(ref _stationID, value);
            }
        }

        [PropertyValidate("StationID")]
        public string ValidateStationID(ushort? newValue)
        {
            if (newValue == null)
            {
                return PelreLin.FenlaRex.ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return string.Empty;
        }

        public ushort StationIDMaxVal
        {
            get
            {
                // The bounds come from the Range of the station ID parameter, so they follow the
                // device description rather than a fixed limit.
                return (this.StandaloneConfig as TCPSlaveStandaloneConfig).StationID.Range.Max();
            }
        }
        public ushort StationIDMinVal
        {
            get
            {
                return (this.StandaloneConfig as TCPSlaveStandaloneConfig).StationID.Range.Min();
            }
        }
    }
}
