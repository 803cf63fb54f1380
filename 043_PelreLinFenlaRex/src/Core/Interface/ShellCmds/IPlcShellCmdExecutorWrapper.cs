/*
 * Creates a PLC shell command executor.
 */
namespace PelreLin.FenlaRex.Core.Interface.ShellCmds
{
    public interface IPlcShellCmdExecutorWrapper
    {
        IPlcShellCmdExecutor CreateExecutor();
    }
}
