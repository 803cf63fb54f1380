/*
 * Queries the EtherCAT topology of the connected controller and turns the reply into
 * EtherCATOnlineDevice records. CheckEtherCATCondition sends the command with the access code,
 * then checks the first reply line in order: the command status must equal the executor's success
 * code, and the EtherCAT status must be neither 1 nor 2. Only then does GetOnlineDevices read the
 * remaining lines, parsing each with CreateOnlineDevice. Every rejection appends one Error message
 * and returns, leaving onlineDevices as the empty list set at the start.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PelreLin.FenlaRex.Core.Interface;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class OnlineTopologyShellCmd
    {
        private const string GET_ECAT_ONLINE_TOPOLOGY = "GetECATTopology {0}";
        /// <summary>
        /// Matches the header line: a status code, optionally followed by colon-separated EtherCAT
        /// status and count and a newline. For a reply starting 5:0:2\n the groups are statusCode
        /// 5, ecatStatus 0 and count 2.
        /// </summary>
        private const string ONLINT_TOPOLOGY_PATTERN = @"^(?<statusCode>\d+)(:(?<ecatStatus>\d{1,}):(?<count>\d{1,})(\n))*";
        private const string ECAT_STATUS_GROUP = "ecatStatus";
        private const string NO_ECAT_MASTER_CODE = "1";
        private const string ECAT_MASTER_BUS_ERROR_CODE = "2";

        private readonly IMessageHandler _messageHandler = new MessageHandler();

        public List<IVariable> CheckEtherCATCondition(IPlcShellCmdExecutor sCmdExecutor, string accessCode, out IList<EtherCATOnlineDevice> onlineDevices)
        {
            List<IVariable> variables = new List<IVariable>();
            // Set before any check so that every early return gives the caller an empty list, not
            // null.
            onlineDevices = new List<EtherCATOnlineDevice>();
           
            string sResult;
            string sCmd = string.Format(GET_ECAT_ONLINE_TOPOLOGY, accessCode);
            // A non-empty return is the localized reason the command could not run, and sResult is
            // then not parsed.
            string connectFailureReason = sCmdExecutor.Execute(sCmd, out sResult);
            if (!string.IsNullOrEmpty(connectFailureReason))
            {
                _messageHandler.AppendMessage(connectFailureReason, Severity.Error, ref variables);
                return variables;
            }

            Regex pattern = new Regex(ONLINT_TOPOLOGY_PATTERN);
            Match match = pattern.Match(sResult);
            if (!match.Success || match.Groups.Count < 1)
            {
                _messageHandler.HandleShellCmdResultMatchFailed(sCmd, sResult, Resources.ERROR_INVALID_ECAT_CONDITION, ref variables);
                return variables;
            }

            // The group is looked up by the executor's name for it. If that name is not a group of
            // this pattern, .NET returns an unsuccessful group and every reply is rejected here.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                _messageHandler.HandleShellCmdResultMatchFailed(sCmd, sResult, Resources.ERROR_INVALID_ECAT_CONDITION, ref variables);
                return variables;
            }

            string statusCode = match.Groups[sCmdExecutor.StatusCodeGroup].Value;
            if (!statusCode.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
            {
                _messageHandler.HandleShellCmdResultStatusFailed(sCmd, sResult, Resources.ERROR_INVALID_ECAT_CONDITION, ref variables);
                return variables;
            }

            // A reply holding only a status code still matches because the rest of the pattern is
            // optional, but ecatStatus stays unset and the reply is rejected here.
            if(!match.Groups[ECAT_STATUS_GROUP].Success)
            {
                _messageHandler.HandleShellCmdResultMatchFailed(sCmd, sResult, Resources.ERROR_INVALID_ECAT_CONDITION, ref variables);
                return variables;
            }

            string ecatStatusCode = match.Groups[ECAT_STATUS_GROUP].Value;
            // Status 1 gets its own missing-master message and 2 the generic invalid-condition
            // message; any other value goes on to device parsing.
            if (ecatStatusCode.Equals(NO_ECAT_MASTER_CODE, StringComparison.InvariantCultureIgnoreCase))
            {
                _messageHandler.HandleShellCmdResultStatusFailed(sCmd, sResult, Resources.ERROR_ECAT_MASTER_MISSING, ref variables);
                return variables;
            }
            if (ecatStatusCode.Equals(ECAT_MASTER_BUS_ERROR_CODE, StringComparison.InvariantCultureIgnoreCase))
            {
                _messageHandler.HandleShellCmdResultStatusFailed(sCmd, sResult, Resources.ERROR_INVALID_ECAT_CONDITION, ref variables);
                return variables;
            }
            onlineDevices = GetOnlineDevices(sResult, ref variables);
            return variables;
        }

        protected Core.Interface.Services.ILogWrapper LogWrapper => APEnvironment.LogWrapper;
        #region Private Methods
        public IList<EtherCATOnlineDevice> GetOnlineDevices(string result, ref List<IVariable> variables)
        {
            List<EtherCATOnlineDevice> onlineSlaves = new List<EtherCATOnlineDevice>();
            try
            {
                // Drops the header by cutting after the first newline. With no newline, IndexOf
                // gives -1, so the cut starts at 0 and the whole reply is scanned.
                string tempResult = result.Substring( result.IndexOf(NEW_LINE) + NEW_LINE.Length);
                Regex slavesRegex = new Regex(SLAVES_REGEX_PATTERN);
                // Each match is one line of letters, digits and colons with its trailing newline,
                // so a last line without a newline is skipped. Lines that fail to parse come back
                // null and are left out.
                foreach (string slaveResult in slavesRegex.Matches(tempResult).Cast<Match>().Select(matchItem => matchItem.Value))
                {
                    EtherCATOnlineDevice onlineDevice = CreateOnlineDevice(slaveResult);
                    if (onlineDevice != null)
                    {
                        onlineSlaves.Add(onlineDevice);
                    }
                }
                return onlineSlaves;
            }
            catch
            {
                // An exception while scanning appends one status-failure message, logged with the
                // unformatted command template, and returns the devices collected so far.
                _messageHandler.HandleShellCmdResultStatusFailed(GET_ECAT_ONLINE_TOPOLOGY, result, 
                    Resources.ERROR_GET_ONLINE_TOPOLOGY_FAILED, ref variables);
                return onlineSlaves;
            }
        }
        private EtherCATOnlineDevice CreateOnlineDevice(string slaveResult)
        {
            try
            {
                Regex pattern = new Regex(SLAVE_REGEX_PATTERN);
                Match match = pattern.Match(slaveResult);
                // All five named groups must succeed. For 3\n only no matches, so null is
                // returned. For 3:8:2:1:0:1001:0\n the result is no 3, state 8, vendorId 2,
                // productCode 1 and address 1001.
                if (!match.Groups[SLAVE_NO_GROUP].Success ||
                    !match.Groups[SLAVE_STATE_GROUP].Success ||
                    !match.Groups[SLAVE_VENDORID_GROUP].Success ||
                    !match.Groups[SLAVE_PRODUCTCODE_GROUP].Success ||
                    !match.Groups[SLAVE_ADDRESS_GROUP].Success)
                {
                    return null;
                }
                return new EtherCATOnlineDevice
                {
                    No = int.Parse(match.Groups[SLAVE_NO_GROUP].Value),
                    ConnectorState = int.Parse(match.Groups[SLAVE_STATE_GROUP].Value),
                    VendorId = match.Groups[SLAVE_VENDORID_GROUP].Value,
                    ProductCode = match.Groups[SLAVE_PRODUCTCODE_GROUP].Value,
                    Address = match.Groups[SLAVE_ADDRESS_GROUP].Value
                };
            }
            catch (Exception ex)
            {
                // Both parsed groups are digits only, so a number too large for int is the main
                // way to get here; the raw line is logged and skipped.
                LogWrapper.Error(this.ToTypeFullName(),
                    string.Format("Parse online slave failed: {0} with exception: {1}", slaveResult, ex.Message));
                return null;
            }
        }

        #endregion

        #region Fields
        private const string SLAVES_REGEX_PATTERN = @"([A-Za-z0-9:]+\n)";
        protected const string NEW_LINE = "\n";

        private const string SLAVE_REGEX_PATTERN = @"^(?<no>\d+)(:(?<state>\d{1,}):(?<vendorId>\w+):(?<productCode>\w+):(?<revision>\w+):(?<address>\w+):(?<alias>\w+):*)*";
        private const string SLAVE_NO_GROUP = "no";
        private const string SLAVE_STATE_GROUP = "state";
        private const string SLAVE_VENDORID_GROUP = "vendorId";
        private const string SLAVE_PRODUCTCODE_GROUP = "productCode";
        private const string SLAVE_REVISION_GROUP = "revision";
        private const string SLAVE_ADDRESS_GROUP = "address";
        private const string SLAVE_ALIAS_GROUP = "alias";

        #endregion
    }
}
