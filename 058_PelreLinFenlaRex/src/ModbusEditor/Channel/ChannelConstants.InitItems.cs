namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public static partial class ChannelConstants
    {
        public static readonly string PARAM_NAME_CHANNEL_INIT_CONFIG = "ChannelInitConfig";
        public static readonly string PARAM_TYPE_LOCAL_AS_CHANNEL_INIT = "localTypes:AS_CHANNEL_INIT";
        // sub param name in channel param                               
        public static readonly string SUBPARAM_NAME_INIT_VALUE = "InitValue";

        /// <summary>
        /// Init item parameter IDs start at 20000, above the channel range that starts at 10000.
        /// </summary>
        public static readonly uint PARAM_ID_FIRST_INIT_ITEM_ID = 20000;

        // Initialization item parameter ID
        public static readonly long PARAM_ID_UNUSED_INIT_ITEM_ID = 4066666666;
        public static readonly long PARAM_ID_UNUSED_TRIGGER_UP_ID = 4077777777;
        public static readonly long PARAM_ID_UNUSED_TRIGGER_DOWN_ID = 4088888888;

        /// <summary>
        /// I/O mapping parameter IDs start at 30000, above the init item range.
        /// </summary>
        public static readonly uint PARAM_ID_IO_MAPPING_FIRST_ID = 30000;
        // The max value is 0x10000
        public static readonly uint STANDARD_MAX_DEVICE_ADDRESS = 0x10000;
        // Maximum initial value of modbus coil
        public static readonly int INIT_CHANNEL_COIL_MAX_INIT_VALUE = 1;
        // Maximum initial value of modbus register
        public static readonly int INIT_CHANNEL_REGISTER_MAX_INIT_VALUE = 0xFFFF;
    }
}
