/*
 * Builds the InquireProgress command, asking the device how far its firmware update has got; only
 * the firmware type, 1 by default, is sent.
 */
namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class InquireProgress : PlcShellCmdBase
    {
        public const string INQUIRE_PROGRESS = "InquireProgress";
        public const string START_FW_UPDATE_DESC = "Query the progress of firmware update in target device";

        public InquireProgress(int fwType = 1) : base(INQUIRE_PROGRESS, START_FW_UPDATE_DESC)
        {
            SetParameterValue("FWType", fwType.ToString());
        }
    }
}
