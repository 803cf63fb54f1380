/*
 * Names the PLC ID shell operations; None is the zero default.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds
{
    public enum PlcIDFunType
    {
        None,
        ClearPLCId,
        SetPLCId,
        VerifyPLCId,
        PLCIdExist,
    }
}
