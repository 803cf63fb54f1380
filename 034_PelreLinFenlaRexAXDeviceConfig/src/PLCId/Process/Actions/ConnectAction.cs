/*
 * Opens the shell-command connection to the online device. ErrorCode.Unknown counts as success and
 * gives Active. Any other code is stored in Errors, logged, and ends the process with Terminated.
 */
using System;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class ConnectAction : PLCIdAction
    {
        public ConnectAction(IActionParameters parameters) : base(parameters)
        {
        }

        public override bool Check()
        {
            // Checks only the device; CmdExecutor must already be set, because Execute calls it
            // directly.
            return Parameters.OnlineDevice != null;
        }

        public override State Execute()
        {
            var result = Parameters.CmdExecutor.Connect(Parameters.OnlineDevice as IOnlineDevice16);
            if (!result.Equals(ErrorCode.Unknown))
            {
                Parameters.Errors.Add(result);
                Logger?.ErrorFormat(this.ToTypeFullName(), "Execute result: {0}", Convert.ToInt32(result));
            }

            if (!result.Equals(ErrorCode.Unknown))
                return State.Terminated;

            return (State.Active);
        }
    }
}
