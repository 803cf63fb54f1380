// Part 043's own code that was not shipped: written for this build, compiled into 043_PelreLinFenlaRex.
namespace PelreLin.FenlaRex.Core.Interface.ShellCmds
{
    /// <summary>Runs shell commands; the PLC shell executor (IPlcShellCmdExecutor) is one.</summary>
    public interface IShellCmdExecutor
    {
    }
}
