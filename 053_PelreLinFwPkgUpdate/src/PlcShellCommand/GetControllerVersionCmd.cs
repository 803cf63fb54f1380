/*
 * Asks the controller for its firmware version using the access code and parses the reply. The
 * version is left in ControllerVersion and the status in the returned dictionary. Callers read
 * ControllerVersion after GetResults, which clears it first so a failed parse never leaves an
 * older value behind.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    internal class GetControllerVersionCmd : PlcShellCmdBase
    {
        private const string START_FW_UPDATE = "GetControllerVersion";
        private const string CONTROLLER_VERSION_PATTERN =
            @"^(?<statusCode>\d+)((\\r\\n)|:(?<controllerVersion>\d+(.\d+){0,3})(\\r\\n)*)*";
        private const string STATUS_CODE_GROUP = "statusCode";
        private const string CONTROLLER_VERSION_GROUP = "controllerVersion";

        internal string ControllerVersion { get; private set; }

        public GetControllerVersionCmd(string accessCode) : base(START_FW_UPDATE, accessCode)
        {
            SetParameterValue("AccessCode", accessCode);
        }

        public override IDictionary<string, string> GetResults(string text)
        {
            log.Debug("GetResults =" + text);
            ControllerVersion = string.Empty;

            var result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(text))
            {
                log.ErrorFormat("Invalid format in {0} PlcShellCmd return value: {1}", this.Command, text);
                return result;
            }

            Regex myRegex = new Regex(CONTROLLER_VERSION_PATTERN);
            Match matcher = myRegex.Match(text);
            if (!matcher.Success || matcher.Groups.Count < 1)
            {
                // An unparsable reply is stored under the command name instead of StatusCode, so
                // consumers find no status entry.
                result.Add(START_FW_UPDATE, text);
                return result;
            }


            if (!matcher.Groups[STATUS_CODE_GROUP].Success)
            {
                result.Add(START_FW_UPDATE, text);
                return result;
            }
            string statusCode = matcher.Groups[STATUS_CODE_GROUP].Value;
            result.Add(PlcShellCmdConst.STATUS_CODE, statusCode);

            if (!matcher.Groups[CONTROLLER_VERSION_GROUP].Success)
            {
                // A status with no version still returns the status, with ControllerVersion left
                // empty.
                return result;
            }
            ControllerVersion = matcher.Groups[CONTROLLER_VERSION_GROUP].Value;



            return result;
        }

        private static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
