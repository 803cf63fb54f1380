using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using System;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface;
using System.Text.RegularExpressions;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds
{
    /// <summary>
    /// Builds the PlcIDFun command line, runs it through an executor and reads the numeric status
    /// back from the output.
    /// </summary>
    public class BasePlcIDFunShellCmd
    {
        protected BasePlcIDFunShellCmd(PlcIDFunType fwType, string accessCode, string cipherText)
        {
            CmdInfo = new PlcIDFunCmdInfo(fwType, accessCode, cipherText);
        }

        protected BasePlcIDFunShellCmd(PlcIDFunType fwType)
        {
            CmdInfo = new PlcIDFunCmdInfo(fwType, "", "");
        }

        public PlcIDFunCmdInfo CmdInfo { get; private set; }

        /// <summary>
        /// Returns ErrorCode.Unknown whenever the call got an answer, including the expected
        /// negative status. The answer itself comes back in result. For example, a status equal to
        /// SucceedCode gives result true, while a status equal to ExpectedNegativeStatusCode gives
        /// result false.
        /// </summary>
        public Enum Execute(IPlcShellCmdExecutor sCmdExecutor, out bool result)
        {
            result = false;
            int statusCode = 0;
            var errCode = Execute(sCmdExecutor, CmdInfo, out statusCode);

            //For other commands in FW the status must be 0, but for PLC ID related commands such as PLCIdExist, 
            //we have the extra information inthe status 
            if (errCode.Equals(ErrorCode.Unknown) || errCode.Equals(CmdInfo.ExpectedNegativeStatusCode))
            {
                result = statusCode.ToString().Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase) && !((int)CmdInfo.ExpectedNegativeStatusCode).Equals(statusCode);
                return ErrorCode.Unknown;
            }
            else
            {
                return errCode;
            }
        }

        /// <summary>
        /// Code stays 0 when the output does not match the pattern, has no status group, or the
        /// number does not parse. The executor's return value is passed through unchanged in every
        /// case.
        /// </summary>
        protected Enum Execute(IPlcShellCmdExecutor sCmdExecutor, PlcIDFunCmdInfo cmdInfo, out int code)
        {
            code = 0;
            string output = string.Empty;
            var ret = sCmdExecutor.Execute(cmdInfo.Cmd, out output);
            var pattern = new Regex(PlcIDFunCmdInfo.PLC_ID_CODE_PATTERN);
            var match = pattern.Match(output);
            if (!match.Success || match.Groups.Count < 1 ||
                !match.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                return ret;
            }
            int.TryParse(match.Groups[sCmdExecutor.StatusCodeGroup].Value, out code);
            return ret;
        }
    }
}
