using PelreLin.FenlaRex.ModbusEditor.Common;

namespace PelreLin.FenlaRex.ModbusEditor.ComMasterSlave
{
    /// <summary>
    /// Page identifiers, connector and parameter IDs, and sub-parameter names shared by the
    /// separate master and slave serial pages. The names must match the device description exactly,
    /// or the parameters are not found.
    /// </summary>
    public static class ComMasterSlaveConstants
    {
        #region 网关配置常量

        /// <summary>
        ///     Modbus Com，主从分开，网关配置页面标识符
        /// </summary>
        public static readonly string COM_MASTER_SLAVE_PAGE_IDENTIFIER = CommonConstants.MODBUS_COM_SLAVE + "GeneralPage";

        /// <summary>
        ///     Modbus Com，主从分开，网关配置页面connectorId
        /// </summary>
        public static readonly int COM_MASTER_SLAVE_CONNECTOR_ID = 1;

        /// <summary>
        ///     Modbus Com，主从分开，slaveAddress参数ID
        /// </summary>
        public static readonly long PARAM_ID_SLAVE_ADDRESS = 1;

        /// <summary>
        ///     Modbus Com，主从分开，responseTimeOut参数ID
        /// </summary>
        public static readonly long PARAM_ID_RESPONSE_TIMEOUT = 2;

        /// <summary>
        ///     Modbus Com，主从分开，设备类型deciceType ID
        /// </summary>
        public static readonly long PARAM_ID_DEVICE_TYPE = 3;

        /// <summary>
        /// 写数据通道页
        /// </summary>
        public static readonly uint MAX_CHANNELS = 10;

        /// <summary>
        /// 初始化页
        /// </summary>
        public static readonly uint MAX_CHANNELS_INIT = 20;

        /// <summary>
        ///     Com从站配置常量 通道名称
        /// </summary>
        public static readonly string CHANNEL_NAME = "Channel";

        /// <summary>
        ///     Com从站配置常量 通道配置参数名
        /// </summary>
        public static readonly string PARAM_NAME_CHANNEL_CONFIG = "ChannelConfig";

        /// <summary>
        ///     Com从站配置常量 通道配置参数类型
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_AS_CHANNEL_PACKED = "localTypes:AS_CHANNEL_PACKED";

        /// <summary>
        ///     Com从站配置常量 寄存器位类型名称
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_REGISTERBITS = "localTypes:REGISTERBITS";

        /// <summary>
        ///     Com从站配置常量 子参数名ChannelName
        /// </summary>
        public static readonly string SUBPARAM_NAME_CHANNELNAME = "ChannelName";

        /// <summary>
        ///     Com从站配置常量 子参数名FunctionCode
        /// </summary>
        public static readonly string SUBPARAM_NAME_FUNCTIONCODE = "FunctionCode";

        /// <summary>
        ///     Com从站配置常量 子参数名Trigger
        /// </summary>
        public static readonly string SUBPARAM_NAME_TRIGGER = "Trigger";

        /// <summary>
        ///     Com从站配置常量 子参数名Enable
        /// </summary>
        public static readonly string SUBPARAM_NAME_ENABLE = "Enable";

        /// <summary>
        ///     Com从站配置常量 子参数名CycleTime
        /// </summary>
        public static readonly string SUBPARAM_NAME_CYCLETIME = "CycleTime";

        /// <summary>
        ///     Com从站配置常量 子参数名ChannelComment
        /// </summary>
        public static readonly string SUBPARAM_NAME_COMMENT = "ChannelComment";

        /// <summary>
        ///     Com从站配置常量 子参数名ReadOffset
        /// </summary>
        public static readonly string SUBPARAM_NAME_READ_OFFSET = "ReadOffset";

        /// <summary>
        ///     Com从站配置常量 子参数名ReadLength
        /// </summary>
        public static readonly string SUBPARAM_NAME_READ_LENGTH = "ReadLength";

        /// <summary>
        ///     Com从站配置常量 子参数名WriteOffset
        /// </summary>
        public static readonly string SUBPARAM_NAME_WRITE_OFFSET = "WriteOffset";

        /// <summary>
        ///     Com从站配置常量 子参数名WriteLength
        /// </summary>
        public static readonly string SUBPARAM_NAME_WRITE_LENGTH = "WriteLength";

        /// <summary>
        ///     Com从站配置常量 子参数名ErrorHandling
        /// </summary>
        public static readonly string SUBPARAM_NAME_ERROR_HANDLING = "ErrorHandling";

        /// <summary>
        ///     Com从站配置常量 子参数名Reserved
        /// </summary>
        public static readonly string SUBPARAM_NAME_RESERVED = "Reserved";

        /// <summary>
        /// Com master slave default reserved vlaue
        /// </summary>
        public static readonly int COM_MASTER_SLAVE_DEFAULT_RESERVED = 0;

        /// <summary>
        /// Write single register with access type length value
        /// </summary>
        public static readonly int WRITE_SINGLE_ACCESS_TYPE_LENGTH_VALUE = 1;

        /// <summary>
        ///     参数ddf的第一个通道的参数id
        /// </summary>
        public static readonly uint PARAM_ID_FIRST_ITEM_ID = 10000;

        /// <summary>
        ///     Com初始化通道配置参数名
        /// </summary>
        public static readonly string PARAM_NAME_CHANNEL_INIT_CONFIG = "ChannelInitConfig";

        /// <summary>
        ///     Com初始化通道配置参数类型
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_AS_CHANNEL_INIT = "localTypes:AS_CHANNEL_INIT";

        /// <summary>
        ///     Com初始化通道配置常量 子参数名InitValue
        /// </summary>
        public static readonly string SUBPARAM_NAME_INIT_VALUE = "InitValue";

        /// <summary>
        ///     Com初始化页IDENTIFIER
        /// </summary>
        public static readonly string CHANNEL_INIT_PAGE_IDENTIFIER = CommonConstants.MODBUS_COM_SLAVE + "ChannelInitPage";

        /// <summary>
        ///     参数ddf的第一个初始化参数id
        /// </summary>
        public static readonly uint PARAM_ID_FIRST_INIT_ITEM_ID = 20000;

        /// <summary>
        ///     Com从站配置页IDENTIFIER
        /// </summary>
        public static readonly string SLAVE_CHANNEL_PAGE_IDENTIFIER = CommonConstants.MODBUS_COM_SLAVE + "ChannelPage";

        #endregion
    }
}
