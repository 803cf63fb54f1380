/*
 * Sends the GetControllerVersion shell command with the access code and checks the controller's
 * reply, returning messages that stay empty on success. The reply must match the pattern and carry
 * the executor's success status code. Each failure adds one unsupported-firmware message and
 * returns at once.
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

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class FirmwareVersionShellCmd
    {
        private const string GET_FW_VERSION = "GetControllerVersion {0}";
        /// <summary>
        /// Status digits come first, then any mix of the literal text \r\n and colon-prefixed
        /// version numbers of up to four parts.
        /// </summary>
        private const string CONTROLLER_VERSION_PATTERN = @"^(?<statusCode>\d+)((\\r\\n)|:(?<controllerVersion>\d+(.\d+){0,3})(\\r\\n)*)*";

        private readonly IMessageHandler _messageHandler = new MessageHandler();

        public List<IVariable> CheckFirmwareVersion(IPlcShellCmdExecutor sCmdExecutor, String accessCode)
        {
            var messages = new List<IVariable>();

            string outMessage;
            string getFwVerExecutor = string.Format(GET_FW_VERSION, accessCode);
            string strError = sCmdExecutor.Execute(getFwVerExecutor, out outMessage);
            // Executor errors are reported as they stand and stop the check before the reply is
            // parsed.
            if (!string.IsNullOrEmpty(strError))
            {
                _messageHandler.AppendMessage(strError, Severity.Error, ref messages);
                return messages;
            }

            var regexFR = new Regex(CONTROLLER_VERSION_PATTERN);
            var matchFR = regexFR.Match(outMessage);
            
            if (!matchFR.Success || matchFR.Groups.Count < 1)
            {
                _messageHandler.HandleShellCmdResultMatchFailed(getFwVerExecutor, outMessage, Resources.ERROR_NOT_SUPPORT_FW_VERSION, ref messages);
                return messages;
            }

            if (!matchFR.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                _messageHandler.HandleShellCmdResultMatchFailed(getFwVerExecutor, outMessage, Resources.ERROR_NOT_SUPPORT_FW_VERSION, ref messages);
                return messages;
            }

            // Only the status code decides the outcome; it is compared case-insensitively with the
            // executor's SucceedCode.
            if (!matchFR.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
            {
                _messageHandler.HandleShellCmdResultStatusFailed(getFwVerExecutor, outMessage, Resources.ERROR_NOT_SUPPORT_FW_VERSION, ref messages);
                return messages;
            }

            // Reaching here means every check passed, so the list is empty.
            return messages;
        }
    }
}
