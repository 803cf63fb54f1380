/*
 * Runs after access is granted, unless an abort is pending. It checks firmware version
 * compatibility when credentials are present, then moves the context to the runtime-version step
 * or to an error state.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FwPkg.Update.Communication;
using PelreLin.FwPkg.Update.State;
using System;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    class AccessGrantedState : StateBase
    {
        public AccessGrantedState()
        {
            State = DeviceState.AccessGranted;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            // On abort the access code is released before the context gets a null next state,
            // which ends the sequence.
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }

            // The credentials are read by reflection from private fields of the online device.
            string userName = (string)Reflection.GetPrivateFieldValue(service.OnlineDevice, "_stUsername");
            string password = (string)Reflection.GetPrivateFieldValue(service.OnlineDevice, "_stPassword");
            StatusCode statusCode = StatusCode.Success;

            // The check runs only when both values are non-empty; otherwise the status stays
            // Success and the update goes on without the check.
            if (String.IsNullOrEmpty(userName) == false && String.IsNullOrEmpty(password) == false)
            {
                statusCode = service.CheckFWVersionCompatible();
            }

            if (statusCode == StatusCode.Success)
            {
                context.TransitionTo(new FrimwareRuntimeVersionState());
                log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.FirmwareRuntimeVersion.ToString());
            }
            else
            {
                context.TransitionTo(new ErrorState(statusCode));
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "CheckFWVersionCompatible", statusCode.ToString());
            }
        }
    }
}
