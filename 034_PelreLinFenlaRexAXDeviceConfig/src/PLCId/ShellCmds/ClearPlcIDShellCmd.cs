/*
 * Builds the clear-PLC-ID shell command from access code and cipher text, expecting a PLC ID
 * compare error as its negative status.
 */
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds
{
    public class ClearPlcIDShellCmd : BasePlcIDFunShellCmd
    {
        public ClearPlcIDShellCmd(string accessCode, string cipherText) :
            base(PlcIDFunType.ClearPLCId, accessCode, cipherText)
        {
            CmdInfo.ExpectedNegativeStatusCode = ErrorCode.PlcIdCompareError;
        }
    }
}
