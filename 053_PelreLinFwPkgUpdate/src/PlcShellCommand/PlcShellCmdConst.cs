/*
 * Holds the dictionary keys, parameter names and controller status codes used by the shell
 * commands. Status codes are kept as strings, including ones like "a" and "ff" that are not
 * decimal. The protected constructor blocks direct instances but still allows subclasses.
 */
namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class PlcShellCmdConst
    {
        public const string ACCESS_CODE = "AccessCode";
        public const string FW_TYPE = "FWType";
        public const string SUCCEED_CODE = "0";
        public const string ACCESS_DENIED_CODE = "1";
        public const string INVALID_ACCESS_CODE = "2";
        public const string PLC_IN_START_MODE_CODE = "3";
        public const string FWTYPE_NOT_SUPPORT = "4";
        public const string START_FW_UPDATE_NOT_ISSUED = "5";
        public const string FW_UPDATE_FAILED = "6";
        public const string SLAVE_DISCONNECTED = "8";
        public const string MASTER_ERROR = "9";
        public const string TOPOLOGY_MISMATCHED = "a";
        public const string FW_UPDATE_IN_PROCESS = "ff";
        public const string STATUS_CODE = "StatusCode";

        protected PlcShellCmdConst()
        {
        }
    }
}
