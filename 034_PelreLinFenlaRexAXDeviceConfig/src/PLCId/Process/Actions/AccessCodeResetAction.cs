/*
 * Resets the device access code through the shell command, returning Active on success and
 * Terminated on failure. The clear, set and verify processes route here before disconnecting.
 */
using System;
using System.Linq;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class AccessCodeResetAction : PLCIdAction
    {
        public AccessCodeResetAction(IActionParameters parameters) : base(parameters)
        {
        }

        /// <summary>
        /// A false result makes the process treat this step as Terminated without recording an
        /// error.
        /// </summary>
        public override bool Check()
        {
            return !string.IsNullOrWhiteSpace(Parameters.AccessCode)
                && Parameters.CmdExecutor != null
                && Parameters.OnlineDevice.IsConnected
                && AccessCodeShellCmd != null;
        }

        public override State Execute()
        {
            var results = AccessCodeShellCmd.ResetAccessCode(Parameters.CmdExecutor, Parameters.AccessCode);
            // An empty result list counts as success. Emptying the stored code makes a later Check
            // on the same parameters return false.
            if(!results.Any())
            {
                Parameters.AccessCode = string.Empty;
                return State.Active;
            }

            // Only the last result is inspected, and ErrorCode.Unknown is not recorded, though the
            // step still ends Terminated.
            if (!results.Last().Error.Equals(ErrorCode.Unknown))
            {
                Parameters.Errors.Add(results.Last().Error);
                Logger?.ErrorFormat(this.ToTypeFullName(), "Execute result: {0}, {1}", Convert.ToInt32(results.Last().Error), results.Last().Result);
            }
            return State.Terminated;
        }
    }
}
