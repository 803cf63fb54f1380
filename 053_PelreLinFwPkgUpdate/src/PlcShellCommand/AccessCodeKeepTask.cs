/*
 * Sends a keep-access-code shell command through the given executor, but only when it is a PLC
 * shell executor. Both arguments are validated first.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using System;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    internal class AccessCodeKeepTask : IAccessCodeKeepTask
    {
        private static IAccessCodeKeepTask _instance;
        internal static IAccessCodeKeepTask Instance => _instance ?? (_instance = new AccessCodeKeepTask());

        public void Execute(IShellCmdExecutor executor, string accessCode)
        {
            if (executor == null)
            {
                throw new ArgumentNullException(nameof(executor));
            }
            if (string.IsNullOrWhiteSpace(accessCode))
            {
                throw new ArgumentNullException(nameof(accessCode));
            }

            // Any other executor returns without error, so callers get no sign that nothing was
            // sent.
            if (!(executor is IPlcShellCmdExecutor plcExecutor))
            {
                return;
            }
            plcExecutor.Execute(new KeepAccessCodeCmd(accessCode));
        }
    }
}
