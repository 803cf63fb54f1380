/*
 * Builds the FinFWUpdate shell command, sending the access code and the firmware type as named
 * parameters; the type goes as decimal text and is 1 by default.
 */
using log4net;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    internal class FinishFwUpdateCmd : PlcShellCmdBase
    {
        public const string FINISH_FW_UPDATE = "FinFWUpdate";
        public const string FINISH_FW_UPDATE_DESC = "Inform controller the update is going to finish";

        public FinishFwUpdateCmd(string accessCode, int fwType = 1) : base(FINISH_FW_UPDATE, FINISH_FW_UPDATE_DESC)
        {
            SetParameterValue("AccessCode", accessCode);
            SetParameterValue("FWType", fwType.ToString());
        }
    }
}
