/*
 * Removes the PLC ID from a device by wiring the shared actions into a transition table that the
 * base Execute walks. After connecting and reading the access code, an existing ID is cleared.
 * Every path from connect onward passes through the access code reset and then disconnect. A clean
 * run is reported as SucceedType.Cleard instead of FailedType.None.
 */
using System;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process
{
    public class ClearPLCIdProcess : PLCIdProcess
    {
        public ClearPLCIdProcess(IActionParameters actionParameters)
        {
            ActionParameters = actionParameters;
            var connectAction = new ConnectAction(ActionParameters);
            var accessCodeGetAction = new AccessCodeGetAction(ActionParameters);
            var accessCodeResetAction = new AccessCodeResetAction(ActionParameters);
            var existPlcIdAction = new ExistPLCIdAction(ActionParameters);
            var clearPlcIdAction = new ClearPLCIdAction(ActionParameters);
            var disconnectAction = new DisconnectAction(ActionParameters);
            // The first key uses the InitAction created by the base constructor, so it matches the
            // first MoveNext call. If an action returns a state with no entry here, the run ends
            // at that action.
            Transitions = new System.Collections.Generic.Dictionary<StateTransition, PLCIdAction>
            {
                {new StateTransition(CurrentAction, State.Inactive), connectAction},
                {new StateTransition(connectAction, State.Active), accessCodeGetAction},
                {new StateTransition(connectAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(accessCodeGetAction, State.Active), existPlcIdAction},
                {new StateTransition(accessCodeGetAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(existPlcIdAction, State.Active), accessCodeResetAction},
                {new StateTransition(existPlcIdAction, State.HavePLCId), clearPlcIdAction},
                {new StateTransition(existPlcIdAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(clearPlcIdAction, State.Active), accessCodeResetAction},
                {new StateTransition(clearPlcIdAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(accessCodeResetAction, State.Active), disconnectAction},
                {new StateTransition(accessCodeResetAction, State.Terminated), disconnectAction},
                {new StateTransition(disconnectAction, State.Inactive), null},
                {new StateTransition(disconnectAction, State.Terminated), null}
            };
        }

        public override Enum Execute()
        {
            // The base returns FailedType.None only when the run did not end Terminated and no
            // errors were recorded.
            var result = base.Execute();
            if(result.Equals(FailedType.None))
                return SucceedType.Cleard;
            return result;
        }
    }
}
