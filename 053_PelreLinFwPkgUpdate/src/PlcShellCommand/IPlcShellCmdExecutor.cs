/*
 * Extends IShellCmdExecutor with an online device and a call that runs an IPlcShellCmd and returns
 * its results as a string dictionary.
 */
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using System.Collections.Generic;


namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public interface IPlcShellCmdExecutor : IShellCmdExecutor
    {
        IOnlineDevice16 OnlineDevice { get; }

        IDictionary<string, string> Execute(IPlcShellCmd cmd);
    }
}
