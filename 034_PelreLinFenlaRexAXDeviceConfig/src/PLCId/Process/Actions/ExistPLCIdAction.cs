/*
 * Asks the device whether a PLC ID is already stored and branches on the answer; a command error
 * is recorded and ends in Terminated.
 */
using System;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class ExistPLCIdAction : PLCIdAction
    {
        public ExistPLCIdAction(IActionParameters parameters) : base(parameters)
        {
        }

        public override bool Check()
        {
            return Parameters.CmdExecutor != null && 
                   Parameters.OnlineDevice.IsConnected &&
                   !Parameters.Errors.Any(); 
        }

        public override State Execute()
        {
            var cmd = new ExistPlcIDShellCmd();
            var exist = false;
            var result = cmd.Execute(Parameters.CmdExecutor, out exist);
            if (!result.Equals(ErrorCode.Unknown))
            {
                Parameters.Errors.Add(result);
                Logger?.ErrorFormat(this.ToTypeFullName(), "Execute result: {0}", Convert.ToInt32(result));
            }

            if (result.Equals(ErrorCode.Unknown))
            {
                // Stored for VerifyPLCIdAction, whose Check requires it to be true.
                Parameters.PLCIdExist = exist;
                // With no stored id the step returns Active, and with an existing one it returns
                // HavePLCId.
                if (!exist)
                    return State.Active;

                return State.HavePLCId;
            }
            return State.Terminated;
        }
    }
}
