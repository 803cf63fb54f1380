/*
 * Slave configuration that adds a TCP port and a station ID. Each is a UInt16Component bound
 * through a ConnectorParameterProvider to the device object, the connector id and its own
 * parameter id. Initialize must run before InitData, because InitData passes both fields to
 * LoadProperty and they stay null until Initialize assigns them.
 */
using PelreLin.FenlaRex.ModbusEditor.Common.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.TCPSlave
{
    public class TCPSlaveStandaloneConfig : SlaveStandaloneConfig
    {
        private UInt16Component _tcpPort;
        private UInt16Component _stationID;

        public TCPSlaveStandaloneConfig(IDeviceObjectProvider2 devObjProvider, string devObjIdentifier)
            : base(devObjProvider, devObjIdentifier) { }


        public override void Initialize(int connectorId, long paramId)
        {
            _tcpPort = new UInt16Component(new ConnectorParameterProvider(DevObjProvider, DevObjIdentifier, connectorId,
                                            TCPSlaveConstants.PARAM_ID_TCP_PORT));
            _stationID = new UInt16Component(new ConnectorParameterProvider(DevObjProvider, DevObjIdentifier, connectorId,
                                             TCPSlaveConstants.PARAM_ID_STATION_ID));

            base.Initialize(connectorId, paramId);
        }

        public UInt16Component TCPPort => _tcpPort;
        public UInt16Component StationID => _stationID;

        public override void InitData()
        {
            // Each component is loaded under its property name, for example "TCPPort". The name
            // comes from nameof, so it stays in step if the property is renamed.
            LoadProperty(_tcpPort, nameof(TCPPort));
            LoadProperty(_stationID, nameof(StationID));
            base.InitData();
        }
    }
}
