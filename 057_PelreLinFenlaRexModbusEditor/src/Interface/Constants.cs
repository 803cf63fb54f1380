/*
 * Fixed parameter IDs and a hex format; OFFSET_TEXT_FORMAT turns 8192 into "0x2000".
 */
namespace PelreLin.FenlaRex.ModbusEditor.Interface
{
    public static class Constants
    {
        public const long PARAM_ID_OP_MODE = 10000;
        public const long PARAM_ID_AUTO_SCAN = 10001;
        public const long PARAM_ID_CHECK_SUM = 10002;

        public const string OFFSET_TEXT_FORMAT = "0x{0:X}";
    }
}
