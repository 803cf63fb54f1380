/*
 * Byte codes for PLC ID and project ID failure messages; the attributed members carry resource
 * keys for their text.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    /// <summary>
    /// Most values are a FailedType bit ORed with SetIdType bits, e.g. PLCIdMismatch 5 = 4 | 1 and
    /// SetBothIdFailed 67 = 64 | 3; declaration order differs from numeric order, which
    /// Enum.GetValues follows.
    /// </summary>
    public enum FailedMsgType : byte
    {
        [LocalizedDescription("PLC_ID_MISMATCH", typeof(Resource))]
        PLCIdMismatch = 5,
        [LocalizedDescription("PROJECT_ID_SET_MISMATCH", typeof(Resource))]
        ProjectIdMismatch = 10,
        [LocalizedDescription("PLC_ID_MISMATCH_BOTH_SET_FAILED", typeof(Resource))]
        PLCIdMismatchBothSetFailed = 7,
        [LocalizedDescription("PROJECT_ID_MISMATCH_BOTH_SET_FAILED", typeof(Resource))]
        ProjectIdMismatchBothSetFailed = 11,
        [LocalizedDescription("PLC_ID_NOT_SUPPORTED", typeof(Resource))]
        PLCIdNotSupported = 17,
        [LocalizedDescription("PLC_ID_COMMUNICATE_TIMEOUT", typeof(Resource))]
        PLCIdTimeout = 33,
        [LocalizedDescription("PLC_ID_SET_TIMEOUT", typeof(Resource))]
        SetPLCIdProjectIdTimeout = 35,
        [LocalizedDescription("PLC_ID_SET_FAILED", typeof(Resource))]
        SetPLCIdFailed = 65,
        [LocalizedDescription("PROJECT_ID_SET_FAILED", typeof(Resource))]
        SetProjectIdFailed = 66,
        [LocalizedDescription("PLC_PROJECT_ID_SET_FAILED", typeof(Resource))]
        SetBothIdFailed = 67,
        // Written for this build (the callers name them): the PLC ID group flag a service code is ORed with, and a connected device of another mode.
        FunProcessed = 1,
        /// <summary>
        /// 129 is 128 | 1, and 128 is not a FailedType flag.
        /// </summary>
        ModeSwitching = 129
    }
}
