/*
 * Checks its arguments, then forwards the access code to the static keep routine in
 * AccessCodeShellCmd, but only when the executor is also a PLC shell command executor; any other
 * executor type returns without doing anything.
 */
using System;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.Core.ShellCmds
{
    internal class AccessCodeKeepTask : IAccessCodeKeepTask
    {
        protected virtual ILogWrapper Logger => APEnvironment.LogWrapper;
        public void Execute(IShellCmdExecutor executor, string accessCode)
        {
            if (executor == null)
            {
                throw new ArgumentNullException(nameof(executor));
            }
            if (string.IsNullOrWhiteSpace(accessCode))
            {
                // A null, empty or whitespace-only code throws ArgumentNullException here, not
                // ArgumentException.
                throw new ArgumentNullException(nameof(accessCode));
            }
            if (!(executor is IPlcShellCmdExecutor sCmdExecutor))
            {
                return;
            }
            // The result list returned by the keep routine is not inspected, so executor errors
            // don't reach this method's caller.
            AccessCodeShellCmd.KeepAccessCode(sCmdExecutor, accessCode);
        }
    }
}
