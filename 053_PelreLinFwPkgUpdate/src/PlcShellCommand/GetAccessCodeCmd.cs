/*
 * Requests an access code from the controller and turns the reply into a status-code/access-code
 * dictionary. GetResults parses the raw reply with a regular expression. GetStatusCode maps a
 * dictionary of that shape to a StatusCode and hands the code to the constructor's callback only
 * on success. An empty reply gives null, an unparsable one an empty dictionary, and a failing
 * status a dictionary holding just the status, and GetStatusCode tells these three cases apart.
 */
using PelreLin.FwPkg.Update.Communication;
using System;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class GetAccessCodeCmd : PlcShellCmdBase
    {
        public const string ACCESS_CODE_GET = "AccessCodeGet 1";
        public const string ACCESS_CODE_GET_DESC = "Get access code";
        private const string STATUS_CODE_GROUP = "statusCode";
        private const string ACC_CODE_GROUP = "accessCode";

        private readonly System.Action<string> _getResultCallback;
        /// <summary>
        /// The \\r\\n parts match the literal two-character escapes backslash-r and backslash-n,
        /// not real line breaks. An access code must follow a single space and have at least eight
        /// digits. So "0 12345678" yields statusCode "0" and accessCode "12345678", while "0 1234"
        /// yields only the status.
        /// </summary>
        protected const string regex_pattern = @"^(?<statusCode>\d+)((\\r\\n)| (?<accessCode>\d{8,})(\\r\\n)*)*";

        public GetAccessCodeCmd(System.Action<string> callback) : base(ACCESS_CODE_GET, ACCESS_CODE_GET_DESC)
        {
            _getResultCallback = callback;
        }

        public override IDictionary<string, string> GetResults(string text)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(text))
            {
                // Null here, unlike the empty dictionary returned below, makes GetStatusCode
                // report CommunicationError.
                return null;
            }

            Regex myRegex = new Regex(regex_pattern);
            Match matcher = myRegex.Match(text);
            if (!matcher.Success || matcher.Groups.Count < 1)
            {
                log.ErrorFormat("Invalid format in {0} PlcShellCmd return value: {1}", ACCESS_CODE_GET, text);
                return result;
            }

            var statusCode = string.Empty;
            if (matcher.Groups[STATUS_CODE_GROUP].Success)
            {
                statusCode = matcher.Groups[STATUS_CODE_GROUP].Value;
                result.Add(PlcShellCmdConst.STATUS_CODE, statusCode);
                // The status is compared as text, so "00" does not count as success even though it
                // fits the digits pattern.
                if (!statusCode.Equals(PlcShellCmdConst.SUCCEED_CODE, StringComparison.InvariantCultureIgnoreCase))
                {
                    log.ErrorFormat("Error returned in {0} PlcShellCmd:{1}", ACCESS_CODE_GET, statusCode);
                    return result;
                }
            }
            else
            {
                // no match statusCode found
                log.ErrorFormat("Invalid format in {0} PlcShellCmd return value {1}:{2}", ACCESS_CODE_GET,
                    "statusCode doesn't exist");
                return result;
            }

            if (matcher.Groups[ACC_CODE_GROUP].Success)
            {
                result.Add(PlcShellCmdConst.ACCESS_CODE, matcher.Groups[ACC_CODE_GROUP].Value);
            }
            else
            {
                // no match accessCode found
                log.ErrorFormat("Invalid format in {0} PlcShellCmd return value {1}:{2}", ACCESS_CODE_GET,
                    "AccessCode doesn't exist");
                return result;
            }

            return result;
        }

        /// <summary>
        /// Null gives CommunicationError. With fewer than two entries, a lone status "0" gives
        /// Aborted, any other status gives AccessDenied, and no status leaves UnsupportedShellCmd.
        /// Two or more entries give Success once the access code has been handed to the callback,
        /// if one was given.
        /// </summary>
        public override StatusCode GetStatusCode(IDictionary<string, string> result)
        {
            var ret = StatusCode.UnsupportedShellCmd;
            if (result == null)
            {
                log.Error("Failed to execute plc shell cmd: GetAccessCodeCmd");
                ret = StatusCode.CommunicationError;
            }
            else if (result.Count < 2)
            {
                if (result.ContainsKey(PlcShellCmdConst.STATUS_CODE))
                {
                    ret = result[PlcShellCmdConst.STATUS_CODE].Equals(PlcShellCmdConst.SUCCEED_CODE) ?
                        StatusCode.Aborted : StatusCode.AccessDenied;
                }
                else
                {
                    log.Error("Targert device doesn't reponse GetAccessCodeCmd");
                }
            }
            else
            {
                if (result.ContainsKey(PlcShellCmdConst.ACCESS_CODE))
                {
                    if (_getResultCallback != null)
                    {
                        _getResultCallback(result[PlcShellCmdConst.ACCESS_CODE]);
                    }
                    ret = StatusCode.Success;
                }
            }

            return ret;
        }

        private static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
