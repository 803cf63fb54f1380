/*
 * First step of the sequence: it connects to the online device and moves to the connected state,
 * or to an error state that carries the failing status.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Diagnostics;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    public class DisconnectedState : StateBase
    {
        public DisconnectedState()
        {
            State = DeviceState.Disconnected;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }

            log.Debug("Connecting to online device");
            StatusCode statusCode = service.Connect();
            if (statusCode == StatusCode.Success)
            {
                // A successful Connect call is not taken as proof; the device must also report
                // IsConnected, and a null OnlineDevice counts as not connected.
                if (service.OnlineDevice?.IsConnected == true)
                {
                    log.Debug("Connected to online device");
                    context.TransitionTo(new ConnectedState());
                    log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.Connected.ToString());
                    return;
                }
                else
                {
                    log.Debug("Connect Command executed successfully, but OnlineDevice.IsConnected return false");
                    // This case becomes NotConnected so the shared error transition below reports
                    // a concrete code, which ErrorState maps to ErrorCode.NotConnected.
                    statusCode = StatusCode.NotConnected;
                }
            }
            else
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "Connect", statusCode.ToString());
            }
            // Both failure paths reach this line; success returns early above.
            context.TransitionTo(new ErrorState(statusCode));
        }
    }
}
