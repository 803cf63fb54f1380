/*
 * Asks the controller to stop all running programs and judges from the per-program replies whether
 * they stopped.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.FwPkg.Update.Communication;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class StopProgramCmd : ProgStateCmdBase
    {
        public const string STOP_PRG = "stopprg";

        public const string STOP_PRG_DESC = "Stop all running programs";

        public const string OK_RESULT_STR = "OK";

        public StopProgramCmd() : base(STOP_PRG, STOP_PRG_DESC)
        {
        }

        /// <summary>
        /// A null or empty dictionary, or a status that is missing or not "0", gives
        /// CommunicationError. With status "0" and no further entries the result is Success. Any
        /// other entry whose value is not exactly "OK" gives PlcIsStartMode, so {StatusCode:"0",
        /// P1:"OK", P2:"Busy"} yields PlcIsStartMode.
        /// </summary>
        public override StatusCode GetStatusCode(IDictionary<string, string> result)
        {
            var ret = StatusCode.CommunicationError;
            if ((result == null) || (!result.Any()))
            {
                log.Error("Failed to execute plc shell cmd: GetProgStateCmd");
                return ret;
            }

            if (result.ContainsKey(PlcShellCmdConst.STATUS_CODE))
            {
                if (!result[PlcShellCmdConst.STATUS_CODE].Equals(PlcShellCmdConst.SUCCEED_CODE))
                {
                    return StatusCode.CommunicationError;
                }
            }
            else
            {
                return StatusCode.CommunicationError;
            }

            var progStateList =
                from item in result
                where !item.Key.Equals(PlcShellCmdConst.STATUS_CODE)
                select item;

            if (!progStateList.Any())
            {
                return StatusCode.Success;
            }

            if (progStateList.Any(r => !r.Value.Equals(OK_RESULT_STR)))
            {
                return StatusCode.PlcIsStartMode;
            }
            return StatusCode.Success;
        }
    }
}
