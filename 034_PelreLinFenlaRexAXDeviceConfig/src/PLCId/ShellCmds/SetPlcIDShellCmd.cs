/*
 * Builds the set-PLC-ID shell command from access code and cipher text, treating an already
 * existing PLC ID as its expected negative status.
 */
using PelreLin.FenlaRex.CommonUtilities.Utilities.Version;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds
{
    class SetPlcIDShellCmd : BasePlcIDFunShellCmd
    {
        internal SetPlcIDShellCmd(string accessCode, string cipherText) :
            base(PlcIDFunType.SetPLCId, accessCode, cipherText)
        {
            CmdInfo.ExpectedNegativeStatusCode = ErrorCode.PlcIdExist;
        }
    }
}
