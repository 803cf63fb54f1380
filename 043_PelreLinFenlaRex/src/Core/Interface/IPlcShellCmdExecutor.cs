/*
 * Runs shell commands on a PLC: it connects to an online device, executes commands on the calling
 * thread or from a worker thread with text results, checks results, disconnects, and maps error
 * codes to localized text.
 */
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PELTELOR.ElreVia.Core.Online;
using System.Resources;

namespace PelreLin.FenlaRex.Core.Interface
{
    public interface IPlcShellCmdExecutor : IShellCmdExecutor
    {
        ErrorCode Connect(IOnlineDevice16 onlineDevice);
        ErrorCode Execute(string sCmd, out string sResult);
        ErrorCode ExecutefromWorkerThread(string sCmd, out string sResult);
        ErrorCode Disconnect();
        ErrorCode CheckResult(string sResult);
        string GetErrorCodeLocalString(ErrorCode error, ResourceManager resMgr);
        string StatusCodeGroup { get; }
        string SucceedCode { get; }
        IAccessCodeKeeper AccessCodeKeeper { get; }
    }

    public interface IPlcShellCmdExecutor2 : IPlcShellCmdExecutor
    {
        /// <summary>
        /// Single-call form that takes the device directly and lets the caller choose whether the
        /// result is checked and trimmed.
        /// </summary>
        ErrorCode Execute(IOnlineDevice16 onlineDevice, string sCmd, bool checkResult, bool trimResult, out string sResult);
    }

}
