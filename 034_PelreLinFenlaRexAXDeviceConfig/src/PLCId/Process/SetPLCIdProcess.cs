/*
 * Writes a new PLC ID. The run connects, reads the access code, checks for an existing ID, clears
 * it if present, sets the new one, resets the access code and disconnects. Every path from connect
 * onward passes through the reset and then disconnect. A clean run is reported as SucceedType.Set.
 */
using System;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process
{
    public class SetPLCIdProcess : PLCIdProcess
    {
        public SetPLCIdProcess(IActionParameters actionParameters)
        {
            ActionParameters = actionParameters;
            var connectAction = new ConnectAction(ActionParameters);
            var accessCodeGetAction = new AccessCodeGetAction(ActionParameters);
            var accessCodeResetAction = new AccessCodeResetAction(ActionParameters);
            var existPlcIdAction = new ExistPLCIdAction(ActionParameters);
            var clearPlcIdAction = new ClearPLCIdAction(ActionParameters);
            var setPlcIdAction = new SetPLCIdAction(ActionParameters);
            var disconnectAction = new DisconnectAction(ActionParameters);
            // The first key uses the InitAction from the base constructor, so it matches the first
            // MoveNext call.
            Transitions = new System.Collections.Generic.Dictionary<StateTransition, PLCIdAction>
            {
                {new StateTransition(CurrentAction, State.Inactive), connectAction},
                {new StateTransition(connectAction, State.Active), accessCodeGetAction},
                {new StateTransition(connectAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(accessCodeGetAction, State.Active), existPlcIdAction},
                {new StateTransition(accessCodeGetAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(existPlcIdAction, State.Active), setPlcIdAction},
                {new StateTransition(existPlcIdAction, State.HavePLCId), clearPlcIdAction},
                {new StateTransition(existPlcIdAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(clearPlcIdAction, State.Active), setPlcIdAction},
                {new StateTransition(clearPlcIdAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(setPlcIdAction, State.Active), accessCodeResetAction},
                {new StateTransition(setPlcIdAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(accessCodeResetAction, State.Active), disconnectAction},
                {new StateTransition(accessCodeResetAction, State.Terminated), disconnectAction},
                {new StateTransition(disconnectAction, State.Inactive), null},
                {new StateTransition(disconnectAction, State.Terminated), null}
            };
        }

        public override Enum Execute()
        {
            var result = base.Execute();
            // FailedType.None comes back only when no errors were recorded and the run did not end
            // Terminated.
            if(result.Equals(FailedType.None))
                return SucceedType.Set;
            return result;
        }
    }
}
