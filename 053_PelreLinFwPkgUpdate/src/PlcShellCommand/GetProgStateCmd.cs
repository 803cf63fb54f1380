/*
 * Reads the controller's program state and reports, through the constructor's callback, whether
 * any program is running.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.FwPkg.Update.Communication;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class GetProgStateCmd : ProgStateCmdBase
    {
        public const string GET_PRG_STATE = "getprgstat";

        public const string GET_PRG_STATE_DESC = "Get the program status";

        public const string RUN_STATE_STR = "Run";

        private readonly System.Action<DeviceMode> _getResultCallback;

        public GetProgStateCmd(System.Action<DeviceMode> callback) : base(GET_PRG_STATE, GET_PRG_STATE_DESC)
        {
            _getResultCallback = callback;
        }

        /// <summary>
        /// A null or empty dictionary, or a status that is missing or not "0", returns
        /// CommunicationError without calling the callback. Otherwise every entry besides the
        /// status counts as one program state. The mode is RunMode if any value is exactly "Run"
        /// (case-sensitive), else StopMode, including when no states are listed. For
        /// {StatusCode:"0", A:"Stop", B:"Run"} the callback gets RunMode and the result is Success.
        /// </summary>
        public override StatusCode GetStatusCode(IDictionary<string, string> result)
        {
            var ret = StatusCode.CommunicationError;
            if ((result == null) || (result.Count < 1))
            {
                log.Error("Failed to execute plc shell cmd: GetProgStateCmd");
                return ret;
            }

            if (result.ContainsKey(PlcShellCmdConst.STATUS_CODE))
            {
                if (!result[PlcShellCmdConst.STATUS_CODE].Equals(PlcShellCmdConst.SUCCEED_CODE))
                {
                    return ret;
                }
            }
            else
            {
                return ret;
            }

            ret = StatusCode.Success;
            var devMode = DeviceMode.StopMode;
            var progStateList =
                from item in result
                where item.Key != PlcShellCmdConst.STATUS_CODE
                select item.Value;

            if (progStateList.Any())
            {
                if (progStateList.Any(val => val.Equals(RUN_STATE_STR)))
                {
                    devMode = DeviceMode.RunMode;
                }
            }

            // Invoke the callback with the result as the argument.
            if (_getResultCallback != null)
            {
                _getResultCallback(devMode);
            }

            return ret;
        }
    }
}
