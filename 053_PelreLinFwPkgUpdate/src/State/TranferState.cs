/*
 * Tells the controller the firmware transfer is done, through the service's FinishFirmwareUpdate.
 * Abort resets the access code and sets a null next state. Success moves to UpdateInProcess to
 * poll progress, and failure goes to ErrorState with the returned status.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    internal class TranferState : StateBase
    {
        public TranferState()
        {
            State = DeviceState.Transfer;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }

            var result = service.FinishFirmwareUpdate();

            if (result == StatusCode.Success)
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.UpdateInProcess.ToString());
                context.TransitionTo(new UpdateInProcess());
            }
            else
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "FinishFirmwareUpdate", result.ToString());
                context.TransitionTo(new ErrorState(result));
            }
        }
    }
}
