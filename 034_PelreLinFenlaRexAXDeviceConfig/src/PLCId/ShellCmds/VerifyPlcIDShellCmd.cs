/*
 * Builds the verify-PLC-ID shell command from access code and cipher text; like clearing, it
 * expects a PLC ID compare error as its negative status.
 */
using PelreLin.FenlaRex.CommonUtilities.Utilities.Version;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds
{
    class VerifyPlcIDShellCmd : BasePlcIDFunShellCmd
    {
        internal VerifyPlcIDShellCmd(string accessCode, string cipherText) :
            base(PlcIDFunType.VerifyPLCId, accessCode, cipherText)
        {
            CmdInfo.ExpectedNegativeStatusCode = ErrorCode.PlcIdCompareError;
        }
    }
}
