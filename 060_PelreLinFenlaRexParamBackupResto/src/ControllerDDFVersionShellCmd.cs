/*
 * Asks the controller, through a shell command carrying the access code, whether its controller
 * DDF version is supported, and turns the answer into a list of messages. The reply is parsed with
 * a regular expression, and each failed check adds one message through the message handler and
 * returns at once. The checks run in order: executor error, pattern match, status code present and
 * equal to the executor's success code, then support flag present and equal to 1. An empty list
 * means the controller passed.
 */
using System.Linq;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using System.Text.RegularExpressions;
using System;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia;
using Task = System.Threading.Tasks.Task;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class ControllerDDFVersionShellCmd
    {
        private const string GET_ECAT_MASTER_VERSION = "GetControllerDDFVersionSupport {0}";
        /// <summary>
        /// After the leading status digits come optional repeats of a colon-separated support flag,
        /// library version and supported DDF version; the doubled backslashes match the literal
        /// text \r\n, not a line break.
        /// </summary>
        private const string ECAT_MASTER_VERSION_PATTERN = @"^(?<statusCode>\d+)(:(?<isSupport>\d{1,}):(?<SupportLibVersion>(\d){0,1}(.\d+){0,3}):(?<SupportControllerDDFVersion>\d+(.\d+){0,3})(\\r\\n)*)*";

        private const string IS_SUPPORT_GROUP = "isSupport";
        private const string SUPPORT_CODE = "1";

        private const string Support_CONTROLLER_DDF_VERSION_GROUP = "SupportControllerDDFVersion";

        private readonly IMessageHandler _messageHandler = new MessageHandler();

        public List<IVariable> CheckControllerDDFVersion(IPlcShellCmdExecutor sCmdExecutor, String accessCode)
        {
            var messages = new List<IVariable> ();

            string outMessage;
            string getControllerDDFVersion = string.Format(GET_ECAT_MASTER_VERSION, accessCode);
            // A non-empty return is an executor error and is reported as it stands, before
            // outMessage is parsed.
            string strError = sCmdExecutor.Execute(getControllerDDFVersion, out outMessage);

            if (!string.IsNullOrEmpty(strError))
            {
                _messageHandler.AppendMessage(strError, Severity.Error, ref messages);
                return messages;
            }

            var regexEcatMaster = new Regex(ECAT_MASTER_VERSION_PATTERN);
            var matchEcatMaster = regexEcatMaster.Match(outMessage);
            
            if (!matchEcatMaster.Success || matchEcatMaster.Groups.Count < 1)
            {
                _messageHandler.HandleShellCmdResultMatchFailed(getControllerDDFVersion, outMessage, Resources.ERROR_NOT_SUPPORT_CONTROLLER_DDF_VERSION, ref messages);
                return messages;
            }

            // The group name comes from the executor's StatusCodeGroup, so it must equal the
            // statusCode name in the pattern or this check always fails.
            if (!matchEcatMaster.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                _messageHandler.HandleShellCmdResultMatchFailed(getControllerDDFVersion, outMessage, Resources.ERROR_NOT_SUPPORT_CONTROLLER_DDF_VERSION, ref messages);
                return messages;
            }

            // Compared case-insensitively with the executor's SucceedCode rather than with a fixed
            // value.
            if (!matchEcatMaster.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
            {
                _messageHandler.HandleShellCmdResultStatusFailed(getControllerDDFVersion, outMessage, Resources.ERROR_NOT_SUPPORT_CONTROLLER_DDF_VERSION, ref messages);
                return messages;
            }
            
            if (!matchEcatMaster.Groups[IS_SUPPORT_GROUP].Success)
            {
                _messageHandler.HandleShellCmdResultMatchFailed(getControllerDDFVersion, outMessage, Resources.ERROR_NOT_SUPPORT_CONTROLLER_DDF_VERSION, ref messages);
                return messages;
            }

            // Any flag other than 1, for example 0, means unsupported. The reply's supported DDF
            // version then goes into the suggestion message; if the reply has none, the plain
            // unsupported message is used.
            if (!matchEcatMaster.Groups[IS_SUPPORT_GROUP].Value.Equals(SUPPORT_CODE, StringComparison.InvariantCultureIgnoreCase))
            {
                if (!matchEcatMaster.Groups[Support_CONTROLLER_DDF_VERSION_GROUP].Success)
                {
                    _messageHandler.HandleShellCmdResultMatchFailed(getControllerDDFVersion, outMessage, Resources.ERROR_NOT_SUPPORT_CONTROLLER_DDF_VERSION, ref messages);
                    return messages;
                }
                var supportCntDDFVer = matchEcatMaster.Groups[Support_CONTROLLER_DDF_VERSION_GROUP].Value;
                string errorMsg = string.Format(Resources.ERROR_NOT_SUPPORT_CONTROLLER_DDF_VERSION_SUGGESTION, supportCntDDFVer);
                _messageHandler.HandleShellCmdResultStatusFailed(getControllerDDFVersion, outMessage, errorMsg, ref messages);
                return messages;
            }
            return messages;
        }
    }
}
