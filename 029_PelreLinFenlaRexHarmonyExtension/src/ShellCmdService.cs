/*
 * Wraps one PLC shell command executor, created at construction, to connect to an online device,
 * run shell commands synchronously, restart the program and disconnect.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    internal class ShellCmdService
    {
        private readonly IPlcShellCmdExecutor2 _exectuor;

        internal ShellCmdService()
        {
            _exectuor = APEnvironment.PlcShellCmdExecutorWrapper.CreateExecutor(false);
        }

        internal bool Connect(IOnlineDevice16 shellOnlineDev)
        {
            _exectuor.Connect(shellOnlineDev);
            // Reports the device's IsConnected after the connect call, rather than a result from
            // the executor.
            return shellOnlineDev.IsConnected;
        }

        internal bool ExecuteShellSynchronous(IOnlineDevice16 onlineDevice, string sCmd, out string sResult)
        {
            // True only when Execute returns ErrorCode.Unknown; the command's text output comes
            // back in sResult.
            return _exectuor.Execute(onlineDevice, sCmd, false, true, out sResult) == ErrorCode.Unknown;
        }

        internal void WarmRestart(IOnlineDevice16 shellOnlineDev)
        {
            // resetprg is sent only when stopprg reported success by that rule.
            if (!ExecuteShellSynchronous(shellOnlineDev, "stopprg", out _))
            {
                return;
            }
            ExecuteShellSynchronous(shellOnlineDev, "resetprg", out _);
        }

        internal void Disconnect()
        {
            _exectuor.Disconnect();
        }
    }
}
