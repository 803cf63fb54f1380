/*
 * Checks that the device's PLC ID matches the project. The run connects and checks for an ID
 * first. With an ID it reads the access code, verifies the PLC ID and resets the code before
 * disconnecting. Without one it only checks that the project has no ID of its own. There is no
 * Execute override, so a clean run returns FailedType.None rather than a success value.
 */
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process
{
    public class VerifyPLCIdProcess : PLCIdProcess
    {
        public VerifyPLCIdProcess(IActionParameters actionParameters)
        {
            ActionParameters = actionParameters;
            var connectAction = new ConnectAction(ActionParameters);
            var accessCodeGetAction = new AccessCodeGetAction(ActionParameters);
            var accessCodeResetAction = new AccessCodeResetAction(ActionParameters);
            var existPlcIdAction = new ExistPLCIdAction(ActionParameters);
            var verifyPlcIdAction = new VerifyPLCIdAction(ActionParameters);
            var verifyProjectIdAction = new VerifyProjectIdAction(ActionParameters);
            var disconnectAction = new DisconnectAction(ActionParameters);
            Transitions = new System.Collections.Generic.Dictionary<StateTransition, PLCIdAction>
            {
                {new StateTransition(CurrentAction, State.Inactive), connectAction},
                {new StateTransition(connectAction, State.Active), existPlcIdAction},
                {new StateTransition(connectAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(existPlcIdAction, State.Active), verifyProjectIdAction},
                {new StateTransition(existPlcIdAction, State.HavePLCId), accessCodeGetAction},
                {new StateTransition(existPlcIdAction, State.Terminated), disconnectAction},
                {new StateTransition(verifyProjectIdAction, State.Active), disconnectAction},
                {new StateTransition(verifyProjectIdAction, State.Terminated), disconnectAction},
                {new StateTransition(accessCodeGetAction, State.Active), verifyPlcIdAction},
                {new StateTransition(accessCodeGetAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(verifyPlcIdAction, State.Active), accessCodeResetAction},
                {new StateTransition(verifyPlcIdAction, State.Terminated), accessCodeResetAction},
                {new StateTransition(accessCodeResetAction, State.Active), disconnectAction},
                {new StateTransition(accessCodeResetAction, State.Terminated), disconnectAction},
                {new StateTransition(disconnectAction, State.Inactive), null},
                {new StateTransition(disconnectAction, State.Terminated), null}
            };
        }
    }
}
