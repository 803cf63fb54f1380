/*
 * Holds the parameter names, type string and first ID used to describe Modbus data exchange items
 * as parameters. Each item is one parameter whose sub-parameters carry the SUBPARAM names: enable,
 * station ID, remote device type, read and write function code, remote and local address,
 * quantity, update cycle and response timeout. PARAM_NAME_EXCHANGE_ITEM is a format string, so
 * formatting it with 5 gives ModbusDataExchangeItem5. SUPPORT_REMOTE_DEVICE_PARAMETER_IDS packs
 * seven parameter IDs into one slash-separated string.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public static partial class ChannelConstants
    {
        /// <summary>
        /// First parameter ID for exchange items; the same class starts channel items at 10000 and
        /// init items at 20000.
        /// </summary>
        public static readonly uint PARAM_EXCHAGE_ITEM_START_ID = 10003;
        // Data exchange item parameter type
        public static readonly string PARAM_TYPE_LOCAL_MODBUS_ITEM = "local:ModbusItem";

        // Data exchange item parameter name
        public static readonly string PARAM_NAME_EXCHANGE_ITEM = "ModbusDataExchangeItem{0}";
        // Data exchange item parameter description
        public static readonly string PARAM_DESC_EXCHANGE_ITEM = "ModbusDataExchangeItem";
        // Data exchange item subparameter name
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_ENABLE = "Enable";
        /// <summary>
        /// Station and remote device type select the target device; the entries after them are
        /// addressing settings.
        /// </summary>
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_STATION_ID = "StationID";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_REMOTE_DEVICE_TYPE = "RemoteDeviceType";
        /// <summary>
        /// The read and write groups mirror each other: function code, remote address, quantity and
        /// local address.
        /// </summary>
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_READ_FCACCESS_TYPE = "ReadFunctionCode";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_READ_REMOTE_OFFSET = "ReadRemoteAddr";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_READ_LENGTH = "ReadQuantity";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_READ_LOCAL_OFFSET = "ReadLocalAddr";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_FCACCESS_TYPE = "WriteFunctionCode";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_REMOTE_OFFSET = "WriteRemoteAddr";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_LENGTH = "WriteQuantity";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_LOCAL_OFFSET = "WriteLocalAddr";
        /// <summary>
        /// Update cycle and response timeout apply to the item as a whole, not to one direction.
        /// </summary>
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_CYCLETIME = "UpdateCycleTime";
        public static readonly string SUBPARAM_NAME_EXCHAGE_ITEM_TIMEOUT = "ResponseTimeOut";

        // support remote device type parameter ID
        public static readonly string SUPPORT_REMOTE_DEVICE_PARAMETER_IDS = "61001/61002/61003/61004/61005/61006/61007";
    }
}
