/*
 * Supplies the parameter service for the COM master/slave editor pages. The constructor records
 * the first parameter id the service answers for. It also creates one channel service sized for 10
 * channels and one init-channel service sized for 20. ContainsParam decides which parameter ids
 * belong to this service, and the device-type id is always included.
 */
using System;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.ComMasterSlave
{
    public class ComMasterSlaveParamService : MasterSlaveParameterService
    {
        private long _firstParamId;

        #region 构造函数
        public ComMasterSlaveParamService(long firstParamId)
        {
            _firstParamId = firstParamId;

            // Each service instance creates and sizes its own pair of channel services when it is
            // constructed.
            ChannelService = APEnvironment.TryCreateModbusChannelService(TypeGuidConstants.GUID_MODBUS_CHANNEL_SERVICE_GUID);
            ChannelService.Init(ComMasterSlaveConstants.MAX_CHANNELS);

            InitChannelService = APEnvironment.TryChreateModbusInitChannelService(TypeGuidConstants.GUID_MODBUS_INIT_CHANNEL_SERVICE_GUID);
            InitChannelService.Init(ComMasterSlaveConstants.MAX_CHANNELS_INIT);
        }
        #endregion

        #region 属性
        /// <summary>
        ///     Connector Id
        /// </summary>
        public override int ConnectorId
        {
            get { return ComMasterSlaveConstants.COM_MASTER_SLAVE_CONNECTOR_ID; }
        }
        #endregion


        #region 重载方法
        /// <summary>
        /// 参数服务判断参数id是否包含在服务类中
        /// </summary>
        /// <param name="paramId"></param>
        /// <returns></returns>
        public override bool ContainsParam(long paramId)
        {
            // A first id of zero makes the service claim every parameter id. The device-type id is
            // claimed whatever the first id is.
            if (_firstParamId == 0 || paramId == ComMasterSlaveConstants.PARAM_ID_DEVICE_TYPE)
            {
                return true;
            }

            // The range length is the larger of the two channel limits, so it is 20 for both
            // pages. For example, with a first id of 10000, ids 10000 through 10019 match and
            // 10020 does not.
            return (paramId >= _firstParamId && paramId < _firstParamId + Math.Max(ComMasterSlaveConstants.MAX_CHANNELS, ComMasterSlaveConstants.MAX_CHANNELS_INIT));
        }

        protected override long DeviceTypeParameterId
        {
            get { return ComMasterSlaveConstants.PARAM_ID_DEVICE_TYPE; }
        }
        #endregion
    }
}
