/*
 * Shared state passed through every PLC ID action: the device, the executor, the access code, the
 * identifiers and a growing error list. Each action reads what earlier actions stored and appends
 * its failures to Errors. A non-empty Errors list makes the later Check calls fail.
 */
using System;
using System.Collections.Generic;
using System.Security;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class ActionParameters : IActionParameters
    {
        public ActionParameters(IOnlineDevice onlineDevice)
        {
            OnlineDevice = onlineDevice;
            // Starts empty, so the Check methods that require !Errors.Any() pass until a step
            // fails.
            Errors = new List<Enum>();
        }

        /// <summary>
        /// Only this overload sets CurrentId and NewId, which the clear and set actions read in
        /// Check.
        /// </summary>
        public ActionParameters(IOnlineDevice onlineDevice, SecureString newId, SecureString currentId)
            :this(onlineDevice)
        {
            CurrentId = currentId;
            NewId = newId;
        }

        public ActionParameters(IOnlineDevice onlineDevice, string currentProjectIdCipherText) 
            : this(onlineDevice)
        {
            CurrentProjectIdCipherText = currentProjectIdCipherText;
        }

        public IOnlineDevice OnlineDevice { get; }
        public string AccessCode { get; set; }
        public IPlcShellCmdExecutor CmdExecutor { get; set; }
        public SecureString CurrentId { get; }
        public SecureString NewId { get; }
        public string CurrentProjectIdCipherText { get; set; }
        public FailedType FailedType { get; set; }
        /// <summary>
        /// Typed as Enum so that ErrorCode results and FailedType values can be stored side by
        /// side.
        /// </summary>
        public List<Enum> Errors { get; set; }
        public IAccessCodeShellCmd AccessCodeShellCmd { get; set; }

        public PlcIDFunType FwType { get; set; }
        public bool PLCIdExist { get; set; }
    }
}
