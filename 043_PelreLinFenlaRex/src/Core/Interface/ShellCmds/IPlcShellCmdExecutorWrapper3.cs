/*
 * Adds creating a service executor, which can also come with an access code keeper.
 */
namespace PelreLin.FenlaRex.Core.Interface.ShellCmds
{
    public interface IPlcShellCmdExecutorWrapper3 : IPlcShellCmdExecutorWrapper2, IPlcShellCmdExecutorWrapper
    {
        IPlcShellCmdExecutor2 CreateServiceExecutor(bool createAccessCodeKeeper);
    }
}
