/*
 * Holds the parameter name, type strings and sub-parameter names that describe a packed Modbus
 * channel parameter, plus a few default values used with it.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public static partial class ChannelConstants
    {
        public static readonly string PARAM_NAME_CHANNEL_CONFIG = "ChannelConfig";
        /// <summary>
        /// Type strings here carry the localTypes: prefix, as the channel init type in the same
        /// class does.
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_AS_CHANNEL_PACKED = "localTypes:AS_CHANNEL_PACKED";
        public static readonly string PARAM_TYPE_LOCAL_REGISTERBITS = "localTypes:REGISTERBITS";
        // sub param name in channel param
        public static readonly string SUBPARAM_NAME_CHANNELNAME = "ChannelName";
        /// <summary>
        /// Each SUBPARAM name labels one field inside the packed channel parameter.
        /// </summary>
        public static readonly string SUBPARAM_NAME_FUNCTIONCODE = "FunctionCode";
        public static readonly string SUBPARAM_NAME_TRIGGER= "Trigger";
        public static readonly string SUBPARAM_NAME_ENABLE = "Enable";
        public static readonly string SUBPARAM_NAME_CYCLETIME= "CycleTime";
        public static readonly string SUBPARAM_NAME_COMMENT = "ChannelComment";
        public static readonly string SUBPARAM_NAME_READ_OFFSET = "ReadOffset";
        public static readonly string SUBPARAM_NAME_READ_LENGTH = "ReadLength";
        public static readonly string SUBPARAM_NAME_WRITE_OFFSET = "WriteOffset";
        public static readonly string SUBPARAM_NAME_WRITE_LENGTH = "WriteLength";
        public static readonly string SUBPARAM_NAME_ERROR_HANDLING = "ErrorHandling";
        public static readonly string SUBPARAM_NAME_RESERVED = "Reserved";
        /// <summary>
        /// First parameter ID for channel items; the same class starts exchange items at 10003 and
        /// init items at 20000.
        /// </summary>
        public static readonly uint PARAM_ID_FIRST_ITEM_ID = 10000;
        public static readonly string CHANNEL_NAME = "Channel";
        /// <summary>
        /// Default for the Reserved sub-parameter.
        /// </summary>
        public static readonly int DEFAULT_RESERVED = 0;
        /// <summary>
        /// Length for single-write access types; ModbusChannelInitItem and its model default Length
        /// to this same value, 1.
        /// </summary>
        public static readonly int WRITE_SINGLE_ACCESS_TYPE_LENGTH_VALUE = 1;
    }
}
