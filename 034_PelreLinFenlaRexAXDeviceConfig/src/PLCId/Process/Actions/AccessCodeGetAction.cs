/*
 * Fetches the device access code through a shell command and stores it in the shared parameters.
 * Check gates Execute: it holds only while no code is stored, a command executor exists, the
 * device is connected and no error has been recorded.
 */
using System;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class AccessCodeGetAction : PLCIdAction
    {
        public AccessCodeGetAction(IActionParameters parameters) : base(parameters)
        {
        }

        public override bool Check()
        {
            return string.IsNullOrWhiteSpace(Parameters.AccessCode) && 
                   Parameters.CmdExecutor != null && 
                   Parameters.OnlineDevice.IsConnected &&
                   AccessCodeShellCmd != null &&
                   !Parameters.Errors.Any();
        }

        public override State Execute()
        {
            var accessCode = string.Empty;
            // The code arrives through the out parameter, while the returned list carries any
            // failure results.
            var result = AccessCodeShellCmd.GetAccessCode(Parameters.CmdExecutor, out accessCode);
            // Success needs both an empty result list and a non-blank code.
            if (!result.Any() && !string.IsNullOrWhiteSpace(accessCode))
            {
                Parameters.AccessCode = accessCode;
                return State.Active;
            }

            // A success reply that carries no access code is an invalid reply.
            if (!result.Any())
            {
                Parameters.Errors.Add(ErrorCode.ReturnResultInvalid);
                return State.Terminated;
            }

            // Only the last result's error is recorded; an Unknown error adds nothing, yet the
            // action still terminates.
            if (!result.Last().Error.Equals(ErrorCode.Unknown))
            {
                Parameters.Errors.Add(result.Last().Error);
                Logger?.ErrorFormat(this.ToTypeFullName(), "Execute result: {0}, {1}",
                    Convert.ToInt32(result.Last().Error), result.Last().Result);
            }
            return State.Terminated;
        }
    }
}
