/*
 * Builds the start command with AccessCode and FWType parameters; FWType defaults to 1, and
 * FirmwareUpdateService passes its FwType, which is 2 for ECATSlaveFWUpdateService.
 */
namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    internal class StartFwUpdateCmd: PlcShellCmdBase
    {
        public const string START_FW_UPDATE = "StartFWUpdate";
        public const string START_FW_UPDATE_DESC = "Inform controller the update is going to start";
        
        public StartFwUpdateCmd(string accessCode, int fwType = 1)
            : base(START_FW_UPDATE, START_FW_UPDATE_DESC )
        {
            this.SetParameterValue("AccessCode", accessCode);
            this.SetParameterValue("FWType", fwType.ToString());
        }
    }
} // namespace
