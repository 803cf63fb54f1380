/*
 * Lifecycle states of the PLC ID process; Inactive is zero, so it is the default.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process
{
    public enum State
    {
        Inactive,
        Active,
        HavePLCId,
        Cleared,
        Terminated
    }
}
