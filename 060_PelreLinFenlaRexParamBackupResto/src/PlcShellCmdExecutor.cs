/*
 * Wraps the shell-command executor created by the environment wrapper and turns each ErrorCode
 * result into a string: empty on NoError, otherwise the localized text from this assembly's
 * resources. Callers such as the topology check treat a non-empty string as failure and report it.
 * The raw executor stays reachable through Exectuor for callers that need the ErrorCode itself,
 * and StatusCodeGroup and SucceedCode pass through the values used to read a reply's status. One
 * inner executor lives as long as the wrapper and is released by Dispose.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    using PELTELOR.ElreVia.Core.Online;
    using PelreLin.FenlaRex.Core.Interface;   
    using PelreLin.FenlaRex.Core.Interface.ShellCmds;
    using System;

    internal class PlcShellCmdExecutor : IDisposable, IPlcShellCmdExecutor
    {
        /// <summary>
        /// Created once per wrapper and shared by all calls; it is never replaced.
        /// </summary>
        private readonly Core.Interface.IPlcShellCmdExecutor _exectuor;
        internal PlcShellCmdExecutor()
        {
            _exectuor = APEnvironment.PlcShellCmdExecutorWrapper.CreateExecutor();
        }
        public Core.Interface.IPlcShellCmdExecutor Exectuor
        {
            get
            {
                return _exectuor;
            }
        }
        public string Connect(IOnlineDevice22 onlineDevice)
        {
            Core.Interface.ShellCmds.ErrorCode returnCode = _exectuor.Connect(onlineDevice);
            // Compares the enums as integers, so any other code, including unnamed values, takes
            // the localized-text path.
            if (Convert.ToInt32(returnCode).Equals((int)Core.Interface.ShellCmds.ErrorCode.NoError))
            {
                return string.Empty;
            }
            return _exectuor.GetErrorCodeLocalString(returnCode, Resources.ResourceManager);
        }
        public string Execute(string sCmd, out string sResult)
        {
            Core.Interface.ShellCmds.ErrorCode returnCode = _exectuor.Execute(sCmd, out sResult);
            if (Convert.ToInt32(returnCode).Equals((int)Core.Interface.ShellCmds.ErrorCode.NoError))
            {
                return string.Empty;
            }
            return _exectuor.GetErrorCodeLocalString(returnCode, Resources.ResourceManager);
        }
        public string ExecutefromWorkerThread(string sCmd, out string sResult)
        {
            Core.Interface.ShellCmds.ErrorCode returnCode = _exectuor.ExecutefromWorkerThread(sCmd, out sResult);
            if (Convert.ToInt32(returnCode).Equals((int)Core.Interface.ShellCmds.ErrorCode.NoError))
            {
                return string.Empty;
            }
            return _exectuor.GetErrorCodeLocalString(returnCode, Resources.ResourceManager);
        }
        public string Disconnect()
        {
            Core.Interface.ShellCmds.ErrorCode returnCode = _exectuor.Disconnect();
            if (Convert.ToInt32(returnCode).Equals((int)Core.Interface.ShellCmds.ErrorCode.NoError))
            {
                return string.Empty;
            }
            return _exectuor.GetErrorCodeLocalString(returnCode, Resources.ResourceManager);
        }
        public string CheckResult(string sResult)
        {
            Core.Interface.ShellCmds.ErrorCode returnCode = _exectuor.CheckResult(sResult);
            if (Convert.ToInt32(returnCode).Equals((int)Core.Interface.ShellCmds.ErrorCode.NoError))
            {
                return string.Empty;
            }

            return _exectuor.GetErrorCodeLocalString(returnCode, Resources.ResourceManager);
        }
        /// <summary>
        /// The name of the regex group that holds the command status in a reply; the topology check
        /// looks the group up by this name.
        /// </summary>
        public string StatusCodeGroup
        {
            get
            {
                return _exectuor.StatusCodeGroup;
            }
        }
        /// <summary>
        /// The topology check compares this, ignoring case, with the captured status.
        /// </summary>
        public string SucceedCode
        {
            get
            {
                return _exectuor.SucceedCode;
            }
        }
        public Core.Interface.Services.ILogWrapper LogWrapper => APEnvironment.LogWrapper;

        /// <summary>
        /// The inner executor must implement IDisposable; otherwise the as-cast gives null and the
        /// call throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            (_exectuor as IDisposable).Dispose();
        }
    }
}
