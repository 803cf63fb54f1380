/*
 * Describes one PlcIDFun shell command as a function type number plus an optional access code and
 * cipher text, and renders it as a space-separated command line. ExistPlcIDShellCmd sets up the
 * existence check and names PlcIdNotExist as its expected negative status, which the base command
 * class treats as an answer rather than a failure.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds
{
    public class PlcIDFunCmdInfo
    {
        private const string PLC_ID_Fun_CMD = "PlcIDFun";
        /// <summary>
        /// Captures the leading decimal digits of the shell output in the statusCode group; the
        /// executor's StatusCodeGroup picks the group that is parsed as the status.
        /// </summary>
        internal const string PLC_ID_CODE_PATTERN = @"^(?<statusCode>\d+)(\\r\\n)*";

        public PlcIDFunCmdInfo(PlcIDFunType type, string accessCode = "", string cipherText = "")
        {
            PlcIDFunType = type;
            AccessCode = accessCode;
            CipherText = cipherText;
        }

        public string AccessCode { get; private set; }

        public string CipherText { get; private set; }

        public PlcIDFunType PlcIDFunType { get; private set; }

        public ErrorCode ExpectedNegativeStatusCode { get; set; }

        //The sample CMD: PlcIDFun 19 password
        internal string Cmd
        {
            get
            {
                var cmd = new List<string>();
                cmd.Add(PLC_ID_Fun_CMD);
                cmd.Add(((int)PlcIDFunType).ToString());
                // Blank or whitespace arguments are left out, so type 19 with access code
                // "password" and no cipher text gives "PlcIDFun 19 password".
                if (!string.IsNullOrWhiteSpace(AccessCode))
                {
                    cmd.Add(AccessCode);
                };
                if (!string.IsNullOrWhiteSpace(CipherText))
                {
                    cmd.Add(CipherText);
                }
                return string.Join(" ", cmd);
            }
        }

        /// <summary>
        /// Builds the same line as Cmd, but CipherText is never added.
        /// </summary>
        internal string CmdLogInfo
        {
            get
            {
                var cmd = new List<string>();
                cmd.Add(PLC_ID_Fun_CMD);
                cmd.Add(((int)PlcIDFunType).ToString());
                if (!string.IsNullOrWhiteSpace(AccessCode))
                {
                    cmd.Add(AccessCode);
                };
                return string.Join(" ", cmd);
            }
        }
    }

    class ExistPlcIDShellCmd : BasePlcIDFunShellCmd
    {
        internal ExistPlcIDShellCmd()
            : base(PlcIDFunType.PLCIdExist)
        {
            CmdInfo.ExpectedNegativeStatusCode = ErrorCode.PlcIdNotExist;
        }
    }
}
