/*
 * Requests an access code once the controller is stopped. Abort resets the access code and sets a
 * null next state. Success moves to AccessGrantedState, and any other status goes to ErrorState
 * carrying it.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    public class StopState : StateBase
    {
        public StopState()
        {
            State = DeviceState.Stopped;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }
            log.Debug("Try to get AccessCode from controller");
            var result = service.GetAccessCode();
            if (result == StatusCode.Success)
            {
                context.TransitionTo(new AccessGrantedState());
                log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.AccessGranted.ToString());
            }
            else
            {
                context.TransitionTo(new ErrorState(result));
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to get AccessCode from controller: {0}", result.ToString());
            }
        }
    }
}
