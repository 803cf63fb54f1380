/*
 * Parses the text returned by a PLC program-state shell command into a dictionary that maps each
 * application name to its state, plus a status code entry. The text must begin with one of two
 * prefixes, compared case-insensitively; otherwise the text is logged as an error and an empty
 * dictionary is returned.
 */
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FwPkg.Update.DataStructure;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    /// <summary>
    /// Get application status command. To get the program state information of all the applications. If application name is empty, it will get information of all the applications
    /// </summary>
    public class ProgStateCmdBase : PlcShellCmdBase
    {
        const string APP_NAME_GROUP = "appName";
        const string PROG_STATE_GROUP = "state";
        const string PRG_STATE_PREFIX = "Application Status:";
        const string STOP_APP_STATE_PREFIX = "Stop Application:";
        /// <summary>
        /// Captures a word-character name after "Application:" and whitespace, then a bracketed
        /// word state; "Application: Pump [run]" yields appName "Pump" and state "run". The
        /// trailing group matches literal backslash-r-backslash-n text, not line breaks.
        /// </summary>
        const string regex_pattern = @"Application:\s+(?<appName>\w+)\s?\[(?<state>\w+)\](\\r\\n)*";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="description"></param>
        public ProgStateCmdBase(string cmd, string description) : base(cmd, description)
        {
            ;
        }

        public override IDictionary<string, string> GetResults(string text)
        {
            Dictionary<string, string> results = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(text))
            {
                return results;
            }
            if (!text.StartsWith(PRG_STATE_PREFIX, StringComparison.OrdinalIgnoreCase)
                && !text.StartsWith(STOP_APP_STATE_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                log.ErrorFormat("Invalid format in {0} PlcShellCmd return value: {1}", Command, text);
                return results;
            }

            // Added before matching, so valid text with no application lines still yields this one
            // entry.
            results.Add(PlcShellCmdConst.STATUS_CODE, "0");
            Regex regex = new Regex(regex_pattern);
            foreach (Match match in regex.Matches(text))
            {
                Group appGrp = match.Groups[APP_NAME_GROUP];
                Group stateGrp = match.Groups[PROG_STATE_GROUP];
                if (appGrp.Success && stateGrp.Success)
                {
                    // An application name that repeats in the text, or that equals the status code
                    // key, makes Add throw ArgumentException.
                    results.Add(appGrp.Value, stateGrp.Value);
                }
            }

            return results;
        }

        /// <summary>
        /// log object
        /// </summary>
        protected static log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
