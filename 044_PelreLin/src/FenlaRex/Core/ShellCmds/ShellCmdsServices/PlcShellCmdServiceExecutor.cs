/*
 * Runs PLC shell commands by first looking up a service registered in PlcShellCmdServiceFactory
 * under the command's first word. When no service is registered, or the service reports the
 * command as not implemented, it falls back to the inherited executor. The synchronous path calls
 * the service directly with the caller's device or the stored one. The worker-thread path spaces
 * commands by a minimum interval, starts the call asynchronously and polls for completion. Both
 * paths run under _lock and map access errors to AccessDenied. Constants gathers numeric group,
 * command, tag and error codes for these services.
 */
using System;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.Exception;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices
{
    /// <summary>
    /// Service group codes (SG_*) name a command family, and the CMD_* values after each group are
    /// command numbers within that family, so the same number repeats across groups.
    /// </summary>
    public static class Constants
    {
        public static readonly int ERROR_UNSUPPORT_SERVICE = 0xFF7f;
        /// <summary>
        /// SHIFT_16_BITS and HIGH_BITS_MASK both address the upper 16 bits of a 32-bit value.
        /// </summary>
        public static readonly int SHIFT_16_BITS = 16;
        public static readonly uint HIGH_BITS_MASK = 0xFFFF0000;
        public static readonly int VENDOR_ID = 0x16F7;
        
        public static readonly ushort ERR_NO_ACCESS_RIGHTS = 25;
        public static readonly ushort ERR_UNKNOWN_GROUP = 0x0301;
        public static readonly ushort ERR_UNKNOWN_CMD = 0x0302;

        // General constant
        public static readonly int TAG_COMMON_RESULT = 0x0000;

        //access code constant
        public static readonly int SG_DELTA_ACCESS_CODE = 0x0100;
        public static readonly int CMD_ACCESS_CODE_GET = 0x01;
        public static readonly int CMD_ACCESS_CODE_RESET = 0x02;
        public static readonly int CMD_ACCESS_CODE_KEEP = 0x03;

        //time zone constant
        public static readonly int SG_DELTA_TIME_ZONE = 0x0101;
        public static readonly int CMD_TIME_ZONE_GET = 0x01;
        public static readonly int CMD_TIME_ZONE_SET = 0x02;
        public static readonly int TAG_TIME_ZONE_INDEX = 0x0010;

        //plcid constant
        public static readonly int SG_DELTA_PLCID = 0x0103;
        public static readonly int CMD_PLCID_CLEAR = 0x01;
        public static readonly int CMD_PLCID_SET = 0x02;
        public static readonly int CMD_PLCID_COMPARE = 0x03;
        public static readonly int CMD_PLCID_GET = 0x04;
    }

    internal class PlcShellCmdServiceExecutor : PlcShellCmdExecutor
    {
        public PlcShellCmdServiceExecutor(IAccessCodeKeeper accessCodeKeeper) : base(accessCodeKeeper)
        { }

        /// <summary>
        /// Fallback happens only on UnsupporetedShellCmd; Unknown1, NotConnected and AccessDenied
        /// from the service path are returned without trying the inherited executor. With no device
        /// argument, the stored OnlineDevice is used and the result is checked but not trimmed.
        /// </summary>
        public override ErrorCode Execute(string sCmd, out string sResult)
        {
            ErrorCode errorCode = InternalServiceExecute(null, sCmd, true, false, out sResult);
            if (errorCode == ErrorCode.UnsupporetedShellCmd)
            {
                errorCode = InternalExecute(null, sCmd, true, false, out sResult);
            }

            return errorCode;
        }

        public override ErrorCode Execute(IOnlineDevice16 onlineDevice, string sCmd, bool checkResult, bool trimResult, out string sResult)
        {
            ErrorCode errorCode = InternalServiceExecute(onlineDevice, sCmd, checkResult, trimResult, out sResult);
            if (errorCode == ErrorCode.UnsupporetedShellCmd)
            {
                errorCode = InternalExecute(onlineDevice, sCmd, checkResult, trimResult, out sResult);
            }

            return errorCode;
        }

        private ErrorCode InternalServiceExecute(IOnlineDevice onlineDevice, string sCmd, bool useDefaultCheck, bool trimResult, out string sResult)
        {
            sResult = string.Empty;
            
            // A caller-supplied device takes precedence over the stored one, and the connection
            // check below applies to whichever is chosen.
            IOnlineDevice targetDevice = onlineDevice ?? OnlineDevice;
            if (targetDevice == null)
            {
                LogWrapper.Error(this.ToTypeFullName(), "OnlineDevice object is null.");
                return ErrorCode.Unknown1;
            }
            if (!targetDevice.IsConnected)
            {
                LogWrapper.Error(this.ToTypeFullName(), "Online device is disconnected.");
                return ErrorCode.NotConnected;
            }
            try
            {
                lock (_lock)
                {
                    // The command is split on single spaces: the first token selects the service
                    // and the rest become its arguments, so "abc 1 2" looks up "abc" and sends
                    // ["1","2"]. Repeated spaces produce empty arguments.
                    string[] parameters = sCmd.Split(' ');
                    IShellCmdService svrs = PlcShellCmdServiceFactory.Instance.GetShellCmdService(parameters[0]);
                    if (null == svrs)
                    {
                        return ErrorCode.UnsupporetedShellCmd;
                    }

                    string[] sSendBuf = parameters.Skip(1).ToArray();
                    
                    // The begin and end notifications bracket only the service call; if it throws,
                    // OnEndExecuteShellCommand is not reached.
                    OnBeginExecuteShellCommand(sCmd);
                    // The device passed here is the one the connection check used: the caller's
                    // argument or, when that is null, the stored device.
                    sResult = svrs.SyncExecuteShellCommand(targetDevice, sSendBuf);
                    OnEndExecuteShellCommand(sCmd, null);

                    if (trimResult)
                    {
                        sResult = sResult.Trim();
                    }

                    // Without the default check, the text is left to the caller and the fixed code
                    // ErrorCode.Unknown is returned.
                    return useDefaultCheck ? CheckResult(sResult) : ErrorCode.Unknown;
                }
            }
            catch (NotImplementedServiceException)
            {
                // A command reported as not implemented is treated like a missing service, which
                // makes the public Execute fall back to the inherited executor.
                return ErrorCode.UnsupporetedShellCmd;
            }
            catch (NoAccessRightsException)
            {
                return ErrorCode.AccessDenied;
            }
        }

        /// <summary>
        /// Same fallback rule as Execute, but only the stored OnlineDevice is used, and only
        /// UnsupporetedShellCmd leads to the inherited worker-thread path.
        /// </summary>
        public override ErrorCode ExecutefromWorkerThread(string sCmd, out string sResult)
        {
            ErrorCode errorCode = InternalExecuteServicefromWorkerThread(sCmd, out sResult);
            if(errorCode == ErrorCode.UnsupporetedShellCmd)
            {
                return InternalExecutefromWorkerThread(sCmd, out sResult);
            }

            return errorCode;
        }

        /// <summary>
        /// Because this static method assigns _tickCount, that stamp is shared by all executor
        /// instances, so the spacing between worker-thread commands holds across them.
        /// </summary>
        private static void SetTickCount(int tickCount)
        {
            _tickCount = tickCount;
        }
        private ErrorCode InternalExecuteServicefromWorkerThread(string sCmd, out string sResult)
        {
            sResult = string.Empty; ;

            if (OnlineDevice == null)
            {
                LogWrapper.Error(this.ToTypeFullName(), "OnlineDevice object is null.");
                return ErrorCode.Unknown1;
            }

            if (!OnlineDevice.IsConnected)
            {
                LogWrapper.Error(this.ToTypeFullName(), "Online device is disconnected.");
                return ErrorCode.NotConnected;
            }

            try
            {
                lock (_lock)
                {
                    // _tickCount holds the time of the previous worker-thread send, and 0 means
                    // there was none, so no wait happens. If the clock reads lower than the stamp,
                    // as after Environment.TickCount wraps past int.MaxValue, the stamp is reset
                    // to now, which makes the loop wait a full interval. Example: with a stamp of
                    // 10000 and a current reading of 10050, the loop sleeps in 100 ms steps until
                    // the reading minus 10000 reaches MIN_INTERVAL_TIME_BETWEEN_SHELLCMD. These
                    // sleeps hold _lock, so other callers wait as well.
                    int tickCount = Environment.TickCount;
                    if (tickCount < _tickCount)
                    {
                        SetTickCount(tickCount);
                    }
                    while ((_tickCount != 0) && ((tickCount - _tickCount) < MIN_INTERVAL_TIME_BETWEEN_SHELLCMD))
                    {
                        Thread.Sleep(100);
                        tickCount = Environment.TickCount;
                    }

                    // The stamp is taken before sending, so the interval is measured between the
                    // starts of commands, not from when the previous answer arrived.
                    SetTickCount(tickCount);

                    string[] parameters = sCmd.Split(' ');
                    IShellCmdService svrs = PlcShellCmdServiceFactory.Instance.GetShellCmdService(parameters[0]);
                    if (null == svrs)
                    {
                        return ErrorCode.UnsupporetedShellCmd;
                    }

                    string[] sSendBuf = parameters.Skip(1).ToArray();

                    // No callback is passed; completion is detected only by polling IsCompleted
                    // below.
                    IAsyncResult cmdResult = svrs.BeginExecuteShellCommand(OnlineDevice, null , sSendBuf);

                    int waitCount = 0;
                    // Waits at most MAX_WAIT_RESPONSE_COUNT polls of 100 ms; a command still
                    // unanswered then fails, as EndExecuteShellCommand would block under the lock.
                    while (!cmdResult.IsCompleted && (waitCount < MAX_WAIT_RESPONSE_COUNT))
                    {
                        waitCount++;
                        Thread.Sleep(100);
                    }
                    if (!cmdResult.IsCompleted)
                    {
                        return ErrorCode.Unknown2;
                    }

                    // Reached only after completion, so this call returns without blocking. Unlike
                    // the synchronous path, the result always goes through CheckResult, is never
                    // trimmed, and raises no begin or end notifications.
                    sResult = svrs.EndExecuteShellCommand(cmdResult);

                    return CheckResult(sResult);
                }
            }
            catch (NotImplementedServiceException)
            {
                return  ErrorCode.UnsupporetedShellCmd;
            }
            catch (NoAccessRightsException)
            {
                return ErrorCode.AccessDenied;
            }
        }
    }
}
