/*
 * Last step: warm-restarts the controller after the firmware is in place. Abort resets the access
 * code and sets a null next state; a failed restart goes to ErrorState with the returned status.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    internal class ReadyRebootState : StateBase
    {
        public ReadyRebootState()
        {
            State = DeviceState.ReadyForReboot;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }

            var result = service.WarmRestart();
            if (result == StatusCode.Success)
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.Connected.ToString());
                // A null next state is set here just as on abort, so the two outcomes differ only
                // in the log and in whether the access code was reset.
                context.TransitionTo(null);
            }
            else
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "WarmRestart", result.ToString());
                context.TransitionTo(new ErrorState(result));
            }
        }
    }
}
