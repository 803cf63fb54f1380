using System.ComponentModel;

namespace PelreLin.FenlaRex.Core.Interface.ShellCmds
{
    /// <summary>
    /// Shell command results; values under 10000 are reported by the PLC, values from 10000 up
    /// arise on the client side.
    /// </summary>
    public enum ErrorCode
    {
        Unknown = 0,
        [Description("ERROR_CODE_ACCESSDENIED")]
        AccessDenied = 1,
        [Description("ERROR_CODE_INVALIDACCESSCODE")]
        InvalidAccessCode = 2,
        [Description("ERROR_CODE_PLCISSTARTMODE")]
        PlcIsStartMode = 3,
        [Description("ERROR_CODE_INVALIDFWTYPE")]
        InvalidFWType = 4,
        /// <summary>
        /// Shares its resource key with InvalidShellCmdParameter, so both show the same text.
        /// </summary>
        [Description("ERROR_CODE_INVALIDPARAMETER")]
        WrongShellCmdParameterCount = 11,
        [Description("ERROR_CODE_ACCESSCODENOTEXIST")]
        AccessCodeNotExist = 12,
        [Description("ERROR_CODE_INVALIDPARAMETER")]
        InvalidShellCmdParameter = 13,
        /// <summary>
        /// Values 16 to 20 cover PLC id errors.
        /// </summary>
        [Description("PLC_ID_LENGTH_TOOLTIP")]
        PlcIdLengthError = 16,
        [Description("PLC_ID_MISMATCH")]
        PlcIdCompareError = 17,
        [Description("PLC_ID_EXIST")]
        PlcIdExist = 18,
        [Description("PLC_ID_OTHER_ERROR")]
        PlcIdOtherError = 19,
        [Description("PLC_ID_NOT_EXIST")]
        PlcIdNotExist = 20,
        [Description("ERROR_CODE_INVALIDCOMPATH")]
        InvalidComPath = 10000,
        [Description("ERROR_CODE_NOTCONNECTED")]
        NotConnected = 10001,
        [Description("ERROR_CODE_COMMERROR")]
        CommunicationError = 10002,
        [Description("ERROR_CODE_UNSUPPORTEDSHELLCMD")]
        UnsupporetedShellCmd = 10003,
        // Client-side results that 044's shell command executors and access code command return and that this
        // enum lacked; added for this build after the values above (which keep theirs), numbered by this build.
        Unknown1 = 10004,
        Unknown2 = 10005,
        OperationFailed = 10006,
        ReturnResultInvalid = 10007,
        ReturnStatusInvalid = 10008,
        // Client-side results of 034's PLC ID service that this enum lacked (numbered by this build after the values above).
        SHELL_PLC_ID_NOTSET = 10009,
        ConnectedDeviceIDMismatchModeSelected = 10010,
        UnSupportedShellCmdOnDI4 = 10011,
        // The name 241 gives the result of a command that ran without error (044's executors return Unknown then).
        NoError = Unknown
    }
}
