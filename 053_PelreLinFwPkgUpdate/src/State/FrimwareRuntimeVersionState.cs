/*
 * Starts the firmware update on the device, then picks the next step by the kind of service, or
 * moves to an error state if the start fails.
 */
using PelreLin.FwPkg.Update.Communication;
using PelreLin.FwPkg.Update.State;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    class FrimwareRuntimeVersionState : StateBase
    {
        public FrimwareRuntimeVersionState()
        {
            State = DeviceState.FirmwareRuntimeVersion;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }

            StatusCode statusCode = service.StartFirmwareUpdate();
            if (statusCode == StatusCode.Success)
            {
                // A service that also implements IModuleFirmwareUpdateService goes through the
                // controller version step first; any other service goes straight to
                // ready-for-transfer.
                if (service is IModuleFirmwareUpdateService)
                {
                    context.TransitionTo(new ControllerVersionState());
                    log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.ControllerVersion.ToString());
                }
                else
                {
                    context.TransitionTo(new ReadyTransferState());
                    log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.ReadyForTranfer.ToString());
                }
            }
            else
            {
                // On failure the StartFirmwareUpdate status is carried into the error state.
                context.TransitionTo(new ErrorState(statusCode));
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "StartFirmwareUpdate", statusCode.ToString());
            }
        }
    }
}
