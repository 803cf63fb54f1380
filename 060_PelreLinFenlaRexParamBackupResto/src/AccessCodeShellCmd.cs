/*
 * Fetches and resets the controller access code through the environment's access-code command,
 * using the raw executor held by the IPlcShellCmdExecutor passed in. GetAccessCode reads only the
 * last entry of the returned result list and turns its error code into Message entries in a fresh
 * variable list, which the caller receives. The access code itself comes back through the out
 * parameter.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class AccessCodeShellCmd : IAccessCodeShellCmd
    {
        /// <summary>
        /// Used only as the command label in log text when a result is rejected; this class never
        /// sends it.
        /// </summary>
        private const string ACCESS_CODE_GET = "AccessCodeGet 1";
        private readonly IMessageHandler _messageHandler = new MessageHandler();

        public List<IVariable> GetAccessCode(IPlcShellCmdExecutor sCmdExecutor, out string accessCode)
        {
            List<IVariable> variables = new List<IVariable>();
            List<IShellCmdResult> result = APEnvironment.AccessCodeShellCmd.GetAccessCode(sCmdExecutor.Exectuor, out accessCode);
            // An empty result list gives an empty variable list, so the caller sees no messages.
            if (!result.Any())
            {
                return variables;
            }

            // Two error codes get a log entry that includes the raw output. Every other code is
            // only turned into its localized text and appended as an Error message.
            ErrorCode errorCode = (ErrorCode)result.Last().Error;
            string outPut = result.Last().Result;
            if ((errorCode).Equals(ErrorCode.ReturnResultInvalid))
            {
                string errorMessage = sCmdExecutor.Exectuor.GetErrorCodeLocalString(errorCode, Resources.ResourceManager);
                _messageHandler.HandleShellCmdResultMatchFailed(ACCESS_CODE_GET, outPut, errorMessage, ref variables);
                return variables;
            }
            if ((errorCode).Equals(ErrorCode.ReturnStatusInvalid))
            {
                string errorMessage = sCmdExecutor.Exectuor.GetErrorCodeLocalString(errorCode, Resources.ResourceManager);
                _messageHandler.HandleShellCmdResultStatusFailed(ACCESS_CODE_GET, outPut,errorMessage, ref variables);
                return variables;
            }
            string failReason = sCmdExecutor.Exectuor.GetErrorCodeLocalString(errorCode,  Resources.ResourceManager);
            _messageHandler.AppendMessage(failReason, Severity.Error, ref variables);

            return variables;
        }
        internal void ResetAccessCode(IPlcShellCmdExecutor sCmdExecutor,string accessCode)
        {
            APEnvironment.AccessCodeShellCmd.ResetAccessCode(sCmdExecutor.Exectuor, accessCode);
        }
    }
}
