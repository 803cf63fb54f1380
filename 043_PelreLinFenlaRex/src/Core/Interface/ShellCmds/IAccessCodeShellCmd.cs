/*
 * Gets an access code through an out parameter, or resets one, and each call returns a list of
 * shell command results.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.ShellCmds
{
    public interface IAccessCodeShellCmd
    {
        List<IShellCmdResult> GetAccessCode(IPlcShellCmdExecutor sCmdExecutor, out string accessCode);
        List<IShellCmdResult> ResetAccessCode(IPlcShellCmdExecutor sCmdExecutor, string accessCode);
    }
}
