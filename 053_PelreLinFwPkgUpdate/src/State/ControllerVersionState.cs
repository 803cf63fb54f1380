/*
 * Update step that checks the controller's firmware version through the module update service. On
 * abort it resets the access code and hands the context a null next state. Otherwise success moves
 * to ReadyTransferState, and any other status moves to an ErrorState carrying it.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    internal class ControllerVersionState : StateBase
    {
        public ControllerVersionState()
        {
            State = DeviceState.ControllerVersion;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }

            // The service must implement IModuleFirmwareUpdateService here, because the as-cast
            // result is called directly.
            var result = (service as IModuleFirmwareUpdateService).CheckFirmwareVersion();
            if (result == StatusCode.Success)
            {
                context.TransitionTo(new ReadyTransferState());
                log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.ReadyForTranfer.ToString());
            }
            else
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "ModuleFirmwareUpdate", result.ToString());
                context.TransitionTo(new ErrorState(result));
            }
        }
    }
}
