/*
 * Carries the state a PLC ID action works on: the operation type, shell command executor, access
 * code, online device, current and new IDs held as SecureString, and outcome fields (existence,
 * FailedType, error list) that actions can set.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Security;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public interface IActionParameters
    {
        PlcIDFunType FwType { get; }
        IPlcShellCmdExecutor CmdExecutor { get; set; }
        string AccessCode { get; set; }
        IOnlineDevice OnlineDevice { get; }
        SecureString CurrentId { get; }
        SecureString NewId { get; }
        string CurrentProjectIdCipherText { get; set; }
        bool PLCIdExist { get; set; }
        FailedType FailedType { get; set; }
        List<Enum> Errors { get; set; }
    }
}
