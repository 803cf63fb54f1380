/*
 * Runs PLC shell commands on an online device and turns their text replies into ErrorCode values.
 * Connect stores the device and opens a shared connection when needed. After that, Execute or
 * ExecutefromWorkerThread can run commands, and Disconnect or Dispose release the device and the
 * access-code keeper. Both execution paths serialize on one static lock shared by every instance.
 * Each starts the command asynchronously, polls until it completes or a retry limit is reached,
 * cancels it on timeout and reads the reply. The UI path pumps Windows messages and notifies the
 * access-code keeper, while the worker path instead enforces a minimum gap between commands.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Online;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.Core.ShellCmds
{
    internal class PlcShellCmdExecutor : IPlcShellCmdExecutor2, IDisposable
    {
        /// <summary>
        /// Polling limit per command: the UI path waits at least about 500 × 10 ms = 5 s and the
        /// worker path about 500 × 100 ms = 50 s before cancelling.
        /// </summary>
        protected const int MAX_WAIT_RESPONSE_COUNT = 500;
        protected const int INTERVAL_WAIT_TIME = 10;
        protected const int MIN_INTERVAL_TIME_BETWEEN_SHELLCMD = 300;
        protected const int INTERVAL_WAIT_TIME_MULTIPE_THREADS = 100;
        /// <summary>
        /// Tick count at which the last worker-thread command started, shared by all instances and
        /// guarded by _lock; zero means none has run yet.
        /// </summary>
        protected static int _tickCount = 0;
        protected static readonly object _lock = new object();
        private bool _disposed = false;

        public PlcShellCmdExecutor(IAccessCodeKeeper accessCodeKeeper)
        {
            this.AccessCodeKeeper = accessCodeKeeper;
        }

        public IAccessCodeKeeper AccessCodeKeeper { get; private set; }
        protected IOnlineDevice16 OnlineDevice { get; set; }

        /// <summary>
        /// The device is kept even when connecting throws, so later Execute calls still find it and
        /// report NotConnected. Returns ErrorCode.Unknown when the device was already connected or
        /// SharedConnect returned without throwing.
        /// </summary>
        public ErrorCode Connect(IOnlineDevice16 onlineDevice)
        {
            if (onlineDevice == null)
            {
                LogWrapper.Error(this.ToTypeFullName(), "onlineDevice is null.");
                return ErrorCode.Unknown1;
            }

            OnlineDevice = onlineDevice;
            try
            {
                if (!OnlineDevice.IsConnected)
                {
                    OnlineDevice.SharedConnect(this);
                }
            }
            catch (DeviceNotConnectedException dncEx)
            {
                LogWrapper.Error(this.ToTypeFullName(), dncEx.Message, dncEx);
                return ErrorCode.NotConnected;
            }
            catch (Exception ex)
            {
                LogWrapper.Error(this.ToTypeFullName(), ex.Message, ex);
                return ErrorCode.Unknown1;
            }

            return ErrorCode.Unknown;
        }

        public virtual ErrorCode Execute(string sCmd, out string sResult)
        {
            // Uses the device stored by Connect, checks the reply with CheckResult and leaves it
            // untrimmed.
            return this.InternalExecute(null, sCmd, true, false, out sResult);
        }

        public virtual ErrorCode Execute(IOnlineDevice16 onlineDevice, string sCmd, bool checkResult, bool trimResult, out string sResult)
        {
            return this.InternalExecute(onlineDevice, sCmd, checkResult, trimResult, out sResult);
        }

        /// <summary>
        /// A non-null onlineDevice overrides the one stored by Connect for this call only. When
        /// useDefaultCheck is false, the reply is only handed back in sResult and the method yields
        /// ErrorCode.Unknown.
        /// </summary>
        protected ErrorCode InternalExecute(IOnlineDevice16 onlineDevice, string sCmd, bool useDefaultCheck, bool trimResult, out string sResult)
        {
            sResult = string.Empty;

            IOnlineDevice16 onlineDev = onlineDevice != null ? onlineDevice : this.OnlineDevice;
            if (onlineDev == null)
            {
                LogWrapper.Error(this.ToTypeFullName(), "OnlineDevice object is null.");
                return ErrorCode.Unknown1;
            }

            if (!onlineDev.IsConnected)
            {
                LogWrapper.Error(this.ToTypeFullName(), "Online device is disconnected.");
                return ErrorCode.NotConnected;
            }

            try
            {
                // The static lock lets only one shell command run at a time across all executors,
                // including the worker-thread path.
                lock (_lock)
                {
                    IPLCShellServiceHandler plcShellHandler = onlineDev.CreatePLCShellServiceHandler();

                    this.OnBeginExecuteShellCommand(sCmd);
                    IAsyncResult asyncResult = plcShellHandler.BeginExecuteShellCommand(result =>
                    {
                        OnEndExecuteShellCommand(sCmd, result);
                    }, plcShellHandler, sCmd);

                    int nWaitResponseCount = 0;
                    while (!asyncResult.IsCompleted && nWaitResponseCount < MAX_WAIT_RESPONSE_COUNT)
                    {
                        // Pumps the Windows message queue so the calling UI thread keeps handling
                        // messages while it waits.
                        Application.DoEvents();
                        ++nWaitResponseCount;
                        Thread.Sleep(INTERVAL_WAIT_TIME);
                    }
                    if (!asyncResult.IsCompleted)
                    {
                        plcShellHandler.CancelCommand(asyncResult);
                    }

                    // If cancelling did not complete the result, it is marked complete with a
                    // cancellation exception so EndExecuteShellCommand has a finished result to
                    // read. Any exception thrown there is caught below and returned as Unknown2.
                    if (!asyncResult.IsCompleted)
                    {
                        asyncResult.SetProperty("Exception", new Exception("PlcShellErr_CommandCanceled"));
                        asyncResult.InvokeMethod("Complete");
                    }
                    sResult = plcShellHandler.EndExecuteShellCommand(asyncResult);
                    if (trimResult) sResult = sResult.Trim();

                    return useDefaultCheck ? this.CheckResult(sResult) : ErrorCode.Unknown;
                }
            }
            catch (Exception ex)
            {
                LogWrapper.Error(this.ToTypeFullName(), ex.Message);
                return ErrorCode.Unknown2;
            }
        }

        /// <summary>
        /// Variant for non-UI threads: no message pumping, no access-code keeper notifications, and
        /// it always uses the device stored by Connect.
        /// </summary>
        public virtual ErrorCode ExecutefromWorkerThread(string sCmd, out string sResult)
        {
            return this.InternalExecutefromWorkerThread(sCmd, out sResult);
        }

        protected ErrorCode InternalExecutefromWorkerThread(string sCmd, out string sResult)
        {
            sResult = string.Empty;

            if (this.OnlineDevice == null)
            {
                LogWrapper.Error(this.ToTypeFullName(), "OnlineDevice object is null.");
                return ErrorCode.Unknown1;
            }

            if (!this.OnlineDevice.IsConnected)
            {
                LogWrapper.Error(this.ToTypeFullName(), "Online device is disconnected.");
                return ErrorCode.NotConnected;
            }

            try
            {
                lock (_lock)
                {
                    var tempTickCount = Environment.TickCount;
                    if (tempTickCount < _tickCount) { _tickCount = tempTickCount; } // this is to ensure tickCount would not wrap around and reset to int.MinValue

                    // Keeps worker-thread commands at least 300 ms apart. For example, if the last
                    // one started at tick 1000 and now is 1100, the loop sleeps in 100 ms steps
                    // until the difference reaches 300.
                    while (_tickCount != 0 && (tempTickCount - _tickCount) < MIN_INTERVAL_TIME_BETWEEN_SHELLCMD)
                    {
                        Thread.Sleep(INTERVAL_WAIT_TIME_MULTIPE_THREADS);
                        tempTickCount = Environment.TickCount;
                    }
                    _tickCount = tempTickCount;
                    IPLCShellServiceHandler plcShellHandler = this.OnlineDevice.CreatePLCShellServiceHandler();
                    // No callback is passed, so completion is seen only by polling.
                    IAsyncResult asyncResult = plcShellHandler.BeginExecuteShellCommand(null, plcShellHandler, sCmd);

                    int nWaitResponseCount = 0;
                    while (!asyncResult.IsCompleted && nWaitResponseCount < MAX_WAIT_RESPONSE_COUNT)
                    {
                        ++nWaitResponseCount;
                        Thread.Sleep(INTERVAL_WAIT_TIME_MULTIPE_THREADS);
                    }
                    if (!asyncResult.IsCompleted)
                    {
                        plcShellHandler.CancelCommand(asyncResult);
                    }

                    if (!asyncResult.IsCompleted)
                    {
                        asyncResult.SetProperty("Exception", new Exception("PlcShellErr_CommandCanceled"));
                        asyncResult.InvokeMethod("Complete");
                    }
                    sResult = plcShellHandler.EndExecuteShellCommand(asyncResult);

                    // Unlike the UI path, the reply here is never trimmed and is always checked.
                    return this.CheckResult(sResult);
                }
            }
            catch (Exception ex)
            {
                LogWrapper.Error(this.ToTypeFullName(), ex.Message);
                return ErrorCode.Unknown2;
            }
        }

        /// <summary>
        /// The access-code keeper is disposed and cleared whether or not disconnecting throws. The
        /// device reference is cleared only when no exception occurred.
        /// </summary>
        public ErrorCode Disconnect()
        {
            if (this.OnlineDevice == null)
            {
                LogWrapper.Error(this.ToTypeFullName(), "OnlineDevice is null.");
                return ErrorCode.Unknown1;
            }

            try
            {
                if (this.OnlineDevice.IsConnected)
                {
                    this.OnlineDevice.SharedDisconnect(this);
                }
            }
            catch (Exception ex)
            {
                LogWrapper.Error(this.ToTypeFullName(), ex.Message, ex);
                return ErrorCode.Unknown1;
            }
            finally
            {
                if (this.AccessCodeKeeper != null)
                {
                    this.AccessCodeKeeper.Dispose();
                    this.AccessCodeKeeper = null;
                }
            }

            this.OnlineDevice = null;

            return ErrorCode.Unknown;
        }

        /// <summary>
        /// Reads the reply as a hexadecimal integer and casts it to ErrorCode, so "1A" becomes 26.
        /// Blank or whitespace replies give OperationFailed. Replies that are not hex, or that
        /// parse to the value of ErrorCode.Unknown, give Unknown.
        /// </summary>
        public ErrorCode CheckResult(string sResult)
        {
            if (string.IsNullOrWhiteSpace(sResult))
            {
                return ErrorCode.OperationFailed;
            }

            int ret = 0;
            if (int.TryParse(sResult, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret))
            {
                if (!Equals(ErrorCode.Unknown, (ErrorCode)ret))
                {
                    return (ErrorCode)ret;
                }
            }

            return ErrorCode.Unknown;
        }

        /// <summary>
        /// Uses the error's enum description as a resource key, looking first in the caller's
        /// resource manager and then in the shared Resource class. An empty description yields an
        /// empty string.
        /// </summary>
        public string GetErrorCodeLocalString(ErrorCode error, System.Resources.ResourceManager resMgr)
        {
            string errDescript = EnumHelper.GetEnumDescription(error);
            if (string.IsNullOrWhiteSpace (errDescript))
            {
                return string.Empty;
            }

            if (resMgr != null)
            {
                string localString = resMgr.GetString(errDescript);
                if (!string.IsNullOrWhiteSpace(localString))
                {
                    return localString;
                }
            }

            return Resource.ResourceManager.GetString(errDescript);
        }

        public string StatusCodeGroup { get { return "statusCode"; } }
        public string SucceedCode { get { return "0"; } }

        public ILogWrapper LogWrapper => APEnvironment.LogWrapper;

        protected void OnBeginExecuteShellCommand(string sCmd)
        {
            if (this.AccessCodeKeeper != null)
                this.AccessCodeKeeper.OnBeginExecuteShellCommand(this, sCmd);
        }

        protected void OnEndExecuteShellCommand(string sCmd, IAsyncResult result)
        {
            if (this.AccessCodeKeeper != null)
                this.AccessCodeKeeper.OnEndExecuteShellCommand(sCmd, result);
        }

        /// <summary>
        /// Follows the standard dispose pattern. The keeper is released here first, so the
        /// Disconnect that follows finds it already null. Disconnect still runs when no device is
        /// stored; in that case it only logs an error.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (this.AccessCodeKeeper != null)
                {
                    this.AccessCodeKeeper.Dispose();
                    this.AccessCodeKeeper = null;
                }

                this.Disconnect();
            }

            _disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
