/*
 * Handles a controller whose program is running by asking it to stop before any update. Unlike the
 * other states, an abort here goes to ErrorState with Aborted rather than to a null next state.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    // Plc is in Run state.
    public class RunState : StateBase
    {
        public RunState()
        {
            State = DeviceState.Running;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(new ErrorState(StatusCode.Aborted));
                return;
            }
            log.Debug("Changing controller mode from RUN to STOP");
            var result = service.StopProgram();
            if (result == StatusCode.Success)
            {
                log.Debug("StopProgram was executed successfully, but controller is still in run mode");
                // Success leads back to ConnectedState rather than straight to StopState, leaving
                // the next step to ConnectedState.
                context.TransitionTo(new ConnectedState());
            }
            else
            {
                context.TransitionTo(new ErrorState(result));
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to change controller mode from RUN to STOP: {0}", result.ToString());
            }
        }
    }
}
