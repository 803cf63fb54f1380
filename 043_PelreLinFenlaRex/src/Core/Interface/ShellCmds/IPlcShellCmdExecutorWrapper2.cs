/*
 * Adds creating a second-version executor, optionally with an access code keeper.
 */
namespace PelreLin.FenlaRex.Core.Interface.ShellCmds
{
    public interface IPlcShellCmdExecutorWrapper2 : IPlcShellCmdExecutorWrapper
    {
        IPlcShellCmdExecutor2 CreateExecutor(bool createAccessCodeKeeper);
    }
}
