/*
 * A keeper is created for a task that runs with an executor and an access code, is told when each
 * shell command begins and ends, and hears when codes are got or released.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface.ShellCmds
{
    public interface IAccessCodeKeepTask
    {
        void Execute(IShellCmdExecutor executor, string accessCode);
    }

    public interface IAccessCodeKeeper : IDisposable
    {
        bool Disposed { get; }
        IAccessCodeKeeper Create(IAccessCodeKeepTask accessCodeKeepTask);
        void OnBeginExecuteShellCommand(IShellCmdExecutor executor, string sCmd);
        void OnEndExecuteShellCommand(string sCmd, IAsyncResult result);

        void GotAccessCode(string accessCode);
        void ReleaseAccessCode(string accessCode);
    }
}
