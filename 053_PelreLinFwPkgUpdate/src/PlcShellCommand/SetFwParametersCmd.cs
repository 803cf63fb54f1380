/*
 * Builds the SetFwParameters command, sending the access code, firmware type, parameter count,
 * slave address and package file name as named parameters.
 */
using log4net;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    internal class SetFwParametersCmd : PlcShellCmdBase
    {
        public const string START_FW_UPDATE = "SetFwParameters";
        public const string START_FW_UPDATE_DESC = "Inform controller the update is going to start";
        private const string NUM_OF_PARAMETER = "NumOfPara";
        private const string SLAVE_ADDRESS = "SlaveAddress";
        private const string FW_PKG_FILE_NAME = "FWPkgFileName";

        public SetFwParametersCmd(string accessCode, string slaveAddress, string fwPkgFileName,
            int fwType = 1, int numOfParam = 2) : base(START_FW_UPDATE, START_FW_UPDATE_DESC)
        {
            SetParameterValue("AccessCode", accessCode);
           
            SetParameterValue("FWType", fwType.ToString());
            // Numbers go out as decimal text, by default FWType 1 and NumOfPara 2. NumOfPara is
            // sent as given; nothing here ties it to how many parameters are actually set.
            SetParameterValue(NUM_OF_PARAMETER, numOfParam.ToString());
            SetParameterValue(SLAVE_ADDRESS, slaveAddress);
            SetParameterValue(FW_PKG_FILE_NAME, fwPkgFileName);
        }
    }
}
