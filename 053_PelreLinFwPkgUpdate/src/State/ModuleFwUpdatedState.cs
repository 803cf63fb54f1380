/*
 * Final step after a module update: it releases the access code and disconnects, then ends the
 * sequence or hands the reset status to an error state.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    class ModuleFwUpdatedState : StateBase
    {
        public ModuleFwUpdatedState()
        {
            State = DeviceState.ModuleUpdated;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            StatusCode statusCode = service.ResetAccessCode();
            // Disconnect runs whatever the reset returned, so the link is closed on both paths;
            // this step does not check IsAborting.
            service.Disconnect();
            if (statusCode == StatusCode.Success)
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.Connected.ToString());
                context.TransitionTo(null);
            }
            else
            {
                context.TransitionTo(new ErrorState(statusCode));
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to reset AccessCode from controller: {0}", statusCode.ToString());
            }
        }
    }
}
