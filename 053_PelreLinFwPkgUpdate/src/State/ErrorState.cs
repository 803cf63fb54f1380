/*
 * Final step for any failed call in the sequence. It turns the failing StatusCode into an
 * ErrorCode and logs it. It then closes the session by releasing the access code and disconnecting
 * before ending the context.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Collections.Generic;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    public class ErrorState : StateBase, IErrorState
    {
        private readonly StatusCode _statusCode;

        /// <summary>
        /// The ErrorCode is fixed at construction, so it can be read before Execute runs.
        /// </summary>
        public ErrorState(StatusCode statusCode)
        {
            State = DeviceState.Error;
            _statusCode = statusCode;
            ErrorCode = ConvertToErrorCode(statusCode);
        }

        public ErrorCode ErrorCode { get; private set; }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            // Aborted has no entry in the map, so its ErrorCode is Unknown; the log text is
            // therefore chosen from the raw status.
            if (_statusCode == StatusCode.Aborted)
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Firmware update process aborted");
            }
            else
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Error in firmware update process: {0}", ErrorCode.ToString());
            }

            // With a null service or context only the log line is written and no transition
            // happens.
            if (service != null && context != null)
            {
                service.ResetAccessCode();
                service.Disconnect();
                context.TransitionTo(null);
            }
        }

        /// <summary>
        /// Returns Unknown for any status without an entry, such as Success or Aborted; for example
        /// FirmwareUpdateInProcess yields FirmwareUpdateTimeOut.
        /// </summary>
        public static ErrorCode ConvertToErrorCode(StatusCode stateCode)
        {
            if (_errorCodeMap.ContainsKey(stateCode) == false)
            {
                return ErrorCode.Unknown;
            }

            return _errorCodeMap[stateCode];
        }

        /// <summary>
        /// Static lookup shared by all instances; a StatusCode missing here is reported as Unknown,
        /// so a new status needs an entry to be reported precisely.
        /// </summary>
        private static readonly Dictionary<StatusCode, ErrorCode> _errorCodeMap = new Dictionary<StatusCode, ErrorCode>()
        {
            { StatusCode.InvalidAccessCode,               ErrorCode.InvalidAccessCode},
            { StatusCode.AccessDenied,                    ErrorCode.AccessDenied},
            { StatusCode.InvalidComPath,                  ErrorCode.InvalidComPath },
            { StatusCode.NotConnected,                    ErrorCode.NotConnected },
            { StatusCode.CommunicationError,              ErrorCode.CommunicationError },
            { StatusCode.FirmwareUpdateFailed,            ErrorCode.FirmwareUpdateFailed },
            { StatusCode.InvalidFWType,                   ErrorCode.InvalidFWType },
            { StatusCode.PlcIsStartMode,                  ErrorCode.PlcIsStartMode },
            { StatusCode.StartCmdNotIssued,               ErrorCode.StartCmdNotIssued },
            { StatusCode.FirmwareUpdateInProcess,         ErrorCode.FirmwareUpdateTimeOut},
            { StatusCode.UnsupportedShellCmd,             ErrorCode.UnsupporetedShellCmd},
            { StatusCode.UnSupportedResonseCode,          ErrorCode.UnSupportedResonseCode},
            { StatusCode.UnSupportModuleFWUpdate,         ErrorCode.UnSupportModuleFWUpdate},
            { StatusCode.UnCompatibleVersion,             ErrorCode.UnCompatibleVersion},
            { StatusCode.SlaveDisconnected,               ErrorCode.SlaveDisconnected},
            { StatusCode.MasterError,                     ErrorCode.MasterError},
            { StatusCode.TopologyMismatched,              ErrorCode.TopologyMismatched}
        };
    }
}
