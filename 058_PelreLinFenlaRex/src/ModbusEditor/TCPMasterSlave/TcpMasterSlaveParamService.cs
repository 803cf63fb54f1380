using System;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave
{
    /// <summary>
    /// Represents the TcpMasterSlaveParamService.
    /// </summary>
    public class TcpMasterSlaveParamService : MasterSlaveParameterService
    {
        private long _firstParamId;
        /// <summary>
        /// Creates a new instance of the <see cref="TcpMasterSlaveParamService"/> class.
        /// </summary>
        /// <param name="firstParamId">The firstParamId.</param>
        public TcpMasterSlaveParamService(long firstParamId)
        {
            _firstParamId = firstParamId;
            // Channel services are created and sized up front, so pages that share this service
            // find them ready once the constructor returns.
            ChannelService = APEnvironment.TryCreateModbusChannelService(TypeGuidConstants.GUID_MODBUS_CHANNEL_SERVICE_GUID);
            // The channel count set here also bounds the parameter ids accepted by ContainsParam.
            ChannelService.Init(TCPMasterSlaveConstants.MAX_CHANNELS);
            InitChannelService = APEnvironment.TryChreateModbusInitChannelService(TypeGuidConstants.GUID_MODBUS_INIT_CHANNEL_SERVICE_GUID);
            InitChannelService.Init(TCPMasterSlaveConstants.MAX_CHANNELS_INIT);
        }

        /// <summary>
        /// ConnectorId for TCP MAster Slave service.
        /// </summary>
        public override int ConnectorId
        {
            get
            {
                return TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID;
            }
        }

        /// <summary>
        /// Describes whether the param of concret id is contained.
        /// </summary> 
        /// <param name="paramId">The paramId.</param>
        /// <returns>True if the param of concrete id contained. </returns>
        public override bool ContainsParam(long paramId)
        {
            // A first id of zero accepts every parameter. Otherwise the device type is always
            // accepted, plus a window as wide as the larger channel limit, so Max(100, 20) gives
            // 100 ids, for example 1000 to 1099 when the first id is 1000.
            return _firstParamId == 0 ||
                paramId == TCPMasterSlaveConstants.PARAM_ID_DEVICE_TYPE ||
                paramId >= _firstParamId && paramId < _firstParamId + Math.Max(TCPMasterSlaveConstants.MAX_CHANNELS, TCPMasterSlaveConstants.MAX_CHANNELS_INIT);
        }

        /// <summary>
        /// Gets the param id of connection type.
        /// </summary>
        protected override long DeviceTypeParameterId
        {
            get
            {
                return TCPMasterSlaveConstants.PARAM_ID_DEVICE_TYPE;
            }
        }
    }
}
