/*
 * Polls the device for update progress, making one InquireProgress call per Execute, until the
 * device reports done, fails or takes too long. While it reports FirmwareUpdateInProcess no
 * transition is made, so this same instance stays current and its count keeps growing across
 * calls.
 */
using PelreLin.FwPkg.Update.Communication;
using System.Globalization;
using System.Threading;

namespace PelreLin.FwPkg.Update.State
{
    public class UpdateInProcess : StateBase
    {
        /// <summary>
        /// Number of in-process replies seen so far; set back to 0 whenever the state is left.
        /// </summary>
        private int count;

        private const int MAX_INQUIRE_TIMES = 600;

        private const int SLEEP_TIME = 500;

        public UpdateInProcess()
        {
            State = DeviceState.UpdateInProcess;
            count = 0;
        }

        public override void Execute(IStateContext context, IFirmwareUpdateService service)
        {
            if (context.IsAborting)
            {
                service.ResetAccessCode();
                context.TransitionTo(null);
                count = 0;
                return;
            }

            var result = service.InquireProgress();
            if (result == StatusCode.Success)
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Change state from {0} to {1}", State.ToString(), DeviceState.ReadyForReboot.ToString());
                if ((service as IModuleFirmwareUpdateService) != null)
                {
                    // Module update services finish in ModuleFwUpdatedState; others go on to
                    // ReadyRebootState for a warm restart.
                    context.TransitionTo(new ModuleFwUpdatedState());
                }
                else
                {
                    context.TransitionTo(new ReadyRebootState());
                }
                count = 0;
            }
            else if (result == StatusCode.FirmwareUpdateInProcess)
            {
                // need to inquire latest progress again in a short time, slowly
                Thread.Sleep(SLEEP_TIME);

                count++;
                log.Debug(Resources.DEVICE_IS_UPDATING);
                // The check comes after the increment, so the 601st in-process reply ends the
                // wait, after about 601 × 500 ms ≈ 300 s of sleeping. The error then carries
                // FirmwareUpdateInProcess as its status.
                if (count > MAX_INQUIRE_TIMES)
                {
                    log.DebugFormat(CultureInfo.CurrentCulture, "It takes too long time to process the updates: {0}", count);
                    context.TransitionTo(new ErrorState(result));
                    count = 0;
                }
            }
            else
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Failed to execute cmd {0}: {1}", "FinishFirmwareUpdate", result.ToString());
                context.TransitionTo(new ErrorState(result));
            }
        }
    }
}
