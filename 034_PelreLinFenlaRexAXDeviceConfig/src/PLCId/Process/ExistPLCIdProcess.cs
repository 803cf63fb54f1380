/*
 * Reports whether the device holds a PLC ID by connecting, checking and disconnecting, with no
 * access code steps. A failed connect ends the run at once without a disconnect, and the base then
 * returns the last recorded error. Otherwise the PLCIdExist flag is read from the shared
 * parameters after the run and turned into ErrorCode.PlcIdExist or ErrorCode.PlcIdNotExist.
 */
using System;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process
{
    public class ExistPLCIdProcess : PLCIdProcess
    {
        public ExistPLCIdProcess(IActionParameters actionParameters)
        {
            ActionParameters = actionParameters;
            var connectAction = new ConnectAction(ActionParameters);
            var existPlcIdAction = new ExistPLCIdAction(ActionParameters);
            var disconnectAction = new DisconnectAction(ActionParameters);
            Transitions = new System.Collections.Generic.Dictionary<StateTransition, PLCIdAction>
            {
                {new StateTransition(CurrentAction, State.Inactive), connectAction},
                {new StateTransition(connectAction, State.Active), existPlcIdAction},
                {new StateTransition(connectAction, State.Terminated), null},
                {new StateTransition(existPlcIdAction, State.Active), disconnectAction},
                {new StateTransition(existPlcIdAction, State.HavePLCId), disconnectAction},
                {new StateTransition(existPlcIdAction, State.Terminated), disconnectAction},
                {new StateTransition(disconnectAction, State.Inactive), null},
                {new StateTransition(disconnectAction, State.Terminated), null}
            };
        }

        public override Enum Execute()
        {
            var result = base.Execute();
            // All three outcomes of the exist check lead to disconnect, so on a clean run the
            // answer comes from the flag, not from the final state.
            if (result.Equals(FailedType.None))
                return ActionParameters.PLCIdExist ? ErrorCode.PlcIdExist : ErrorCode.PlcIdNotExist;
            return result;
        }
    }
}
