/*
 * Wraps connecting, disconnecting and synchronous shell command execution on an online device
 * behind one shared instance. That instance holds the single command executor created in its
 * constructor. Connect and Disconnect both act on the device address currently in use, through
 * shared connect and disconnect calls. Connect can retry after a failure, and Disconnect never
 * lets an exception escape.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;
    using PelreLin.FenlaRex.Core.Interface;
    using ShellCmds = PelreLin.FenlaRex.Core.Interface.ShellCmds;
    using PelreLin.FenlaRex.CommonUtilities;
    using System;

    internal class ShellCmdService
    {
        #region Singleton pattern
        private static ShellCmdService _instance;

        internal static ShellCmdService Instance => _instance ?? (_instance = new ShellCmdService());
        #endregion Singleton pattern

        private readonly IPlcShellCmdExecutor2 _exectuor;
        /// <summary>
        /// With zero retries, Connect makes a single attempt unless the caller passes a higher
        /// count.
        /// </summary>
        private const int DEFAULT_RETRY_TIMES = 0;

        internal ShellCmdService()
        {
            _exectuor = APEnvironment.PlcShellCmdExecutorWrapper.CreateExecutor(false);
        }

        /// <summary>
        /// Connects to the online device if it is not connected yet and returns whether it is connected.
        /// </summary>
        internal bool Connect(IOnlineDevice16 shellOnlineDev, int retryTimes = DEFAULT_RETRY_TIMES)
        {
            if (shellOnlineDev == null)
            {
                return false;
            }

            IDeviceAddress connectedDevAddress = null;
            // A device that is already connected is left as it is and reported as connected.
            if (!shellOnlineDev.IsConnected)
            {
                try
                {
                    connectedDevAddress = (IDeviceAddress)((IOnlineDevice4)shellOnlineDev).GetDeviceAddressInUse();
                    APEnvironment.LogWrapper.Debug(this.ToTypeFullName(), $"DeviceAddress: {connectedDevAddress} | Before connect [{DEFAULT_RETRY_TIMES - retryTimes}]");
                    ((IOnlineDevice3)shellOnlineDev).SharedConnect(connectedDevAddress);
                }
                catch (CancelledByUserException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    APEnvironment.LogWrapper.Debug(this.ToTypeFullName(), $"DeviceAddress: {connectedDevAddress} | Connect failed [{DEFAULT_RETRY_TIMES - retryTimes}] : {ex.Message}");
                    // A half-open connection is closed before any retry, so the next attempt
                    // starts from a disconnected device.
                    if (shellOnlineDev.IsConnected)
                    {
                        Disconnect(shellOnlineDev);
                    }

                    if (!shellOnlineDev.IsConnected && retryTimes > 0)
                    {
                        retryTimes--;
                        // Each retry lowers the count by one, so retryTimes = 2 allows up to three
                        // attempts. The result of the recursive call is not used, because the
                        // final state is read from IsConnected below.
                        Connect(shellOnlineDev, retryTimes);
                    }
                }
            }

            APEnvironment.LogWrapper.Debug(this.ToTypeFullName(), $"DeviceAddress: {connectedDevAddress} | connect [{DEFAULT_RETRY_TIMES - retryTimes}] result: {shellOnlineDev.IsConnected}");
            return shellOnlineDev.IsConnected;
        }

        internal bool ExecuteShellSynchronous(IOnlineDevice16 shellOnlineDev, string sCmd, out string sResult)
        {
            // Only ErrorCode.NoError counts as success; any other code returns false, with sResult
            // as the executor left it.
            return _exectuor.Execute(shellOnlineDev, sCmd, false, true, out sResult) == ShellCmds.ErrorCode.NoError;
        }

        internal void Disconnect(IOnlineDevice16 shellOnlineDev)
        {
            // Exceptions here are logged and swallowed. Callers run this from finally blocks, so
            // an error here cannot replace the outcome of the call that used the device.
            try
            {
                if (shellOnlineDev == null)
                {
                    return;
                }

                // check the disconnect is available
                if (shellOnlineDev.IsConnected)
                {
                    var devAd = ((IOnlineDevice4)shellOnlineDev).GetDeviceAddressInUse();
                    ((IOnlineDevice3)shellOnlineDev).SharedDisconnect(devAd);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
        }
    }
}
