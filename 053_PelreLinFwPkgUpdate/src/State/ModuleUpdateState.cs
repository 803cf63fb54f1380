/*
 * Runs the module firmware update, reached from ReadyTransferState after the transfer when the
 * service implements IModuleFirmwareUpdateService. Abort resets the access code and sets a null
 * next state. Success moves on to TranferState to finish the update, and any failure status goes
 * to ErrorState.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    internal class ModuleUpdateState : StateBase
    {
        public ModuleUpdateState()
        {
            State = DeviceState.ModuleUpdate;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }

            // As in ControllerVersionState, the as-cast result is called directly, so only a
            // module update service can run this step.
            var result = (service as IModuleFirmwareUpdateService).ModuleFirmwareUpdate();
                if (result == StatusCode.Success)
                {
                    context.TransitionTo(new TranferState());
                    log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.Transfer.ToString());
                }
                else
                {
                    log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "ModuleFirmwareUpdate", result.ToString());
                    context.TransitionTo(new ErrorState(result));
                }
            }
        }
    }
