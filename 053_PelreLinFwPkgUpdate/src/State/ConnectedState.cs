/*
 * Runs after a connection is made: it asks the device for its mode and sends the context to the
 * run or stop state, or to an error state if the query fails.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    public class ConnectedState : StateBase
    {
        public ConnectedState()
        {
            State = DeviceState.Connected;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                // Abort here ends the sequence with a null next state and makes no service call.
                context.TransitionTo(null);
                return;
            }

            DeviceMode mode;
            StatusCode statusCode = service.GetMode(out mode);
            if (statusCode == StatusCode.Success)
            {
                // A mode other than RunMode or StopMode leaves the context without any transition.
                if (mode == DeviceMode.RunMode)
                {
                    context.TransitionTo(new RunState());
                    log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.Running.ToString());
                }
                else if(mode == DeviceMode.StopMode)
                {
                    context.TransitionTo(new StopState());
                    log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.Stopped.ToString());
                }
            }
            else
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "GetMode", statusCode.ToString());
                context.TransitionTo(new ErrorState(statusCode));
            }
        }
    }
}
