/*
 * Transfers the firmware to the device, then chooses the next step by the service type. Abort
 * resets the access code and sets a null next state, and a failed transfer goes to ErrorState with
 * the returned status.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;

namespace PelreLin.FwPkg.Update.State
{
    internal class ReadyTransferState : StateBase
    {
        public ReadyTransferState()
        {
            State = DeviceState.ReadyForTranfer;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                return;
            }

            var result = service.TransferFirmware();

            if ((result == StatusCode.Success))
            {
                // Module update services get an extra ModuleUpdateState step before finishing.
                // Other services go straight to TranferState, which sends the finish command.
                if ((service as IModuleFirmwareUpdateService) != null)
                {
                    context.TransitionTo(new ModuleUpdateState());
                    log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.ModuleUpdate.ToString());
                }
                else
                {
                    context.TransitionTo(new TranferState());
                    log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.Transfer.ToString());
                }
            }
            else
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "TransferFirmware", result.ToString());
                context.TransitionTo(new ErrorState(result));
            }
        }
    }
}
