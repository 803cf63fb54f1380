/*
 * Closing step: disconnects the executor, disposes it when it is disposable, and logs the end of
 * the PLC ID process with the FwType value as an integer. It returns Inactive on success and
 * Terminated on a disconnect error.
 */
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.CommonUtilities;
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class DisconnectAction : PLCIdAction
    {
        public DisconnectAction(IActionParameters parameters) : base(parameters)
        {
        }

        public override bool Check()
        {
            // Errors is not consulted, so this step still runs after earlier failures; it does
            // require the access code to be blank.
            return string.IsNullOrWhiteSpace(Parameters.AccessCode) && 
                   Parameters.CmdExecutor != null && 
                   Parameters.OnlineDevice.IsConnected;
        }

        public override State Execute()
        {
            // The executor is disposed whatever Disconnect returned.
            var result = Parameters.CmdExecutor.Disconnect();
            (Parameters.CmdExecutor as IDisposable)?.Dispose();
            if (!result.Equals(ErrorCode.Unknown))
            {
                Parameters.Errors.Add(result);
                Logger?.ErrorFormat(this.ToTypeFullName(), "Execute result: {0}", Convert.ToInt32(result));
            }

            Logger?.InfoFormat(this.ToTypeFullName(), "PLC ID Process end, Type code: {0}", ((int)Parameters.FwType).ToString());
            if (!result.Equals(ErrorCode.Unknown))
                return State.Terminated;

            return State.Inactive;
        }
    }
}
