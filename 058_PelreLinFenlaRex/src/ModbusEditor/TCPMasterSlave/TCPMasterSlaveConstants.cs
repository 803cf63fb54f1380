using PelreLin.FenlaRex.ModbusEditor.Common;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave
{
    /// <summary>
    /// Represents the TCPMasterSlaveConstants.
    /// </summary>
    public static class TCPMasterSlaveConstants
    {
        /// <summary>
        /// Gets the TCP_MASTER_SLAVE_CONNECTOR_ID
        /// </summary>
        public static readonly int TCP_MASTER_SLAVE_CONNECTOR_ID = 1;

        /// <summary>
        /// Gets the PARAM_ID_CONFIG_VERSION.
        /// </summary>
        public static readonly long PARAM_ID_CONFIG_VERSION = 1;

        /// <summary>
        /// Gets the PARAM_ID_SLAVE_ADDRESS.
        /// </summary>
        public static readonly long PARAM_ID_SLAVE_ADDRESS = 100;

        /// <summary>
        /// Gets the PARAM_ID_RESPONSETIMEOUT.
        /// </summary>
        public static readonly long PARAM_ID_RESPONSETIMEOUT = 101;

        /// <summary>
        /// Gets the PARAM_ID_IPADRESS.
        /// </summary>
        public static readonly long PARAM_ID_IPADRESS = 102;

        /// <summary>
        /// Gets the PARAM_ID_PORT.
        /// </summary>
        public static readonly long PARAM_ID_PORT = 103;

        /// <summary>
        /// Gets the PARAM_ID_AUTO_RECCONECT.
        /// </summary>
        public static readonly long PARAM_ID_AUTO_RECCONECT = 104;

        /// <summary>
        /// Gets the PARAM_ID_DEVICE_TYPE.
        /// </summary>
        public static readonly long PARAM_ID_DEVICE_TYPE = 105;

        /// <summary>
        /// Gets the maximal channels.
        /// </summary>
        public static readonly uint MAX_CHANNELS = 100;

        /// <summary>
        /// Gets the maximal channel initialisations.
        /// </summary>
        public static readonly uint MAX_CHANNELS_INIT = 20;

        /// <summary>
        /// Gets the identifier of the ModbusEditor channel init page.
        /// </summary>
        public static readonly string CHANNEL_INIT_PAGE_IDENTIFIER = CommonConstants.MODBUS_TCP_SLAVE + "ChannelInitPage";

        /// <summary>
        /// Gets the identifier of the ModbusEditor channel page.
        /// </summary>
        public static readonly string SLAVE_CHANNEL_PAGE_IDENTIFIER = CommonConstants.MODBUS_TCP_SLAVE + "ChannelPage";

        /// <summary>
        /// Gets the identifier of the ModbusEditors.
        /// </summary>
        public static readonly string TCP_MASTER_SLAVE_IDENTIFIER = CommonConstants.MODBUS_TCP_SLAVE + "GeneralPage";
}
}
