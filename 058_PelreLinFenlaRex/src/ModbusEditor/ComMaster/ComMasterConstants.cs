/*
 * Fixed COM connector and parameter IDs for the master settings, plus a page identifier ending in
 * Page.
 */
namespace PelreLin.FenlaRex.ModbusEditor.ComMaster
{
    public class ComMasterConstants
    {
        public const int COM_CONNECTOR_ID = 2;
        public const long PARAM_ID_RETRY_COUNT = 1;
        public const long PARAM_ID_AUTO_RECONNECT = 2;

        public static readonly string COM_MASTER_PAGE_IDENTIFIER = $"{Common.CommonConstants.MODBUS_COM_MASTER}Page";
    }
}
