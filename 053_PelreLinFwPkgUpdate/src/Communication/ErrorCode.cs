/*
 * Lists the reasons a firmware update can fail, each one except Unknown linked through
 * LocalizedDescription to a key in Resources, so the reason can be shown as translated text.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FwPkg.Update;

namespace PelreLin.FwPkg.Update.Communication
{
    public enum ErrorCode
    {
        /// <summary>
        /// Unknown is the default value of the enum and has no localized description attached.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// These numbers do not match the StatusCode members of the same name (InvalidComPath is 1
        /// here but 2 there), so casting an integer between the two enums would pair different
        /// meanings.
        /// </summary>
        [LocalizedDescription("ERROR_CODE_INVALIDCOMPATH", typeof(Resources))]
        InvalidComPath = 1,

        [LocalizedDescription("ERROR_CODE_NOTCONNECTED", typeof(Resources))]
        NotConnected = 2,

        [LocalizedDescription("ERROR_CODE_COMMERROR", typeof(Resources))]
        CommunicationError = 3,

        [LocalizedDescription("ERROR_CODE_ACCESSDENIED", typeof(Resources))]
        AccessDenied = 4,

        [LocalizedDescription("ERROR_CODE_INVALIDACCESSCODE", typeof(Resources))]
        InvalidAccessCode = 5,

        [LocalizedDescription("ERROR_CODE_PLCISSTARTMODE", typeof(Resources))]
        PlcIsStartMode = 6,

        [LocalizedDescription("ERROR_CODE_INVALIDFWTYPE", typeof(Resources))]
        InvalidFWType = 7,

        [LocalizedDescription("ERROR_CODE_STARTCMDNOTISSUED", typeof(Resources))]
        StartCmdNotIssued = 8,

        [LocalizedDescription("ERROR_CODE_FIRMWAREUPDATEFAILED", typeof(Resources))]
        FirmwareUpdateFailed = 9,

        [LocalizedDescription("ERROR_CODE_FIRMWAREUPDATETIMEOUT", typeof(Resources))]
        FirmwareUpdateTimeOut = 10,

        /// <summary>
        /// From here on the members have no explicit value, so they continue from 10:
        /// UnsupporetedShellCmd is 11, and so on up to TopologyMismatched at 17.
        /// </summary>
        [LocalizedDescription("ERROR_CODE_UNSUPPORTEDSHELLCMD", typeof(Resources))]
        UnsupporetedShellCmd,

        [LocalizedDescription("ERROR_CODE_UNSUPPORTEDRESPONSECODE", typeof(Resources))]
        UnSupportedResonseCode,
        
        [LocalizedDescription("ERROR_NOT_UNSUPPORTED_MODULE_FW_VERSION", typeof(Resources))]
        UnSupportModuleFWUpdate,
        [LocalizedDescription("ERROR_NOT_COMPATIBLE_VERSION", typeof(Resources))]
        UnCompatibleVersion,
        [LocalizedDescription("ERROR_CODE_SLAVE_DISCONNECT", typeof(Resources))]
        SlaveDisconnected,
        [LocalizedDescription("ERROR_CODE_MASTER_ERROR", typeof(Resources))]
        MasterError,
        [LocalizedDescription("ERROR_CODE_TOPOLOGY_MISMATCHED", typeof(Resources))]
        TopologyMismatched,
    }
}
