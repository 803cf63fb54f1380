/*
 * Wraps three access-code shell commands, get, reset and keep, that are sent through a PLC shell
 * command executor. Each returns a result list that is empty when the command succeeds and holds
 * one entry when it fails. An executor error code other than Unknown counts as failure, so Unknown
 * is the value that lets processing go on. Getting parses the reply with a regular expression and
 * checks its status code against the executor's success code. It then registers the parsed code
 * with the executor's access-code keeper; resetting releases the code from that keeper.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PelreLin.FenlaRex.Core.ShellCmds
{
    [TypeGuid("{E9C1A463-7DC4-45AB-9FCB-CBDB958ECFFD}")]
    internal class AccessCodeShellCmd : IAccessCodeShellCmd
    {
        #region Public Members        
        public List<IShellCmdResult> GetAccessCode(IPlcShellCmdExecutor sCmdExecutor, out string accessCode)
        {
            accessCode = string.Empty;
            List<IShellCmdResult> result = new List<IShellCmdResult>();

            var cmdPattern = ACCESS_CODE_GET;
            var errorCode = sCmdExecutor.Execute(cmdPattern, out string strShcCmdResult);
            // When Execute reports anything but Unknown, the method stops with that code and empty
            // text, and the reply is never parsed.
            if (!ErrorCode.Unknown.Equals(errorCode))
            {
                result.Add(new ShellCmdResult(errorCode, string.Empty));
                return result;
            }
            Regex statusCodeRegex = new Regex(ACCESS_CODE_PATTERN);
            var match = statusCodeRegex.Match(strShcCmdResult);
            if (!match.Success || match.Groups.Count < 1)
            {
                result.Add(new ShellCmdResult(ErrorCode.ReturnResultInvalid, strShcCmdResult));
                return result;
            }
            // The status group is looked up by a name the executor supplies. A name not defined in
            // the pattern yields an unsuccessful group, so the reply is reported invalid.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                result.Add(new ShellCmdResult(ErrorCode.ReturnResultInvalid, strShcCmdResult));
                 return result;
            }
            // The status comparison ignores case, and a mismatch keeps the raw reply in the
            // result.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
            {
                result.Add(new ShellCmdResult(ErrorCode.ReturnStatusInvalid, strShcCmdResult));
                return result;
            }
            // For a reply like "0 1234567" the outer repetition matches zero times, so the
            // accessCode group is unmatched and its Value is an empty string, which is still
            // passed to the keeper.
            accessCode = match.Groups[ACC_CODE_GROUP].Value;
            sCmdExecutor.AccessCodeKeeper.GotAccessCode(accessCode);
            return result;
        }

        public List<IShellCmdResult> ResetAccessCode(
           IPlcShellCmdExecutor sCmdExecutor,
           string accessCode)
        {
            List<IShellCmdResult> result = new List<IShellCmdResult>();
            var cmdPattern = ACCESS_CODE_RESET;
            var cmdText = string.Format(cmdPattern, accessCode);
            var errorCode = sCmdExecutor.Execute(cmdText,out string _);
            // The keeper releases the code before the error check, so the code is dropped even
            // when the reset command fails.
            sCmdExecutor.AccessCodeKeeper.ReleaseAccessCode(accessCode);
            if (!ErrorCode.Unknown.Equals(errorCode))
            {
                result.Add(new ShellCmdResult(errorCode, string.Empty));
                return result;
            }
            return result;
        }

        public static List<IShellCmdResult> KeepAccessCode(
         IPlcShellCmdExecutor sCmdExecutor,
         string accessCode)
        {
            List<IShellCmdResult> result = new List<IShellCmdResult>();
            var cmdPattern = ACCESS_CODE_KEEP;
            var cmdText = string.Format(cmdPattern, accessCode);
            var errorCode = sCmdExecutor.Execute(cmdText, out string _);
            if (!ErrorCode.Unknown.Equals(errorCode))
            {
                result.Add(new ShellCmdResult(errorCode, string.Empty));
                return result;
            }
            return result;
        }
        #endregion

        private const string ACC_CODE_GROUP = "accessCode";
        private const string ACCESS_CODE_GET = "AccessCodeGet 1";
        private const string ACCESS_CODE_RESET = "AccessCodeReset {0}";
        /// <summary>
        /// In this verbatim string, \\r\\n matches literal backslash-r-backslash-n text, not a line
        /// break. For example, "0 12345678" gives statusCode "0" and accessCode "12345678", while
        /// an access code needs at least eight digits.
        /// </summary>
        private const string ACCESS_CODE_PATTERN = @"^(?<statusCode>\d+)((\\r\\n)| (?<accessCode>\d{8,})(\\r\\n)*)*";
        private const string ACCESS_CODE_KEEP = "AccessCodeKeep {0}";
    }
}
