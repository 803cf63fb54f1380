// Written for this build: the standard device classes of the device-type code table (not shipped), with the members that 044 calls.
namespace PelreLin.FenlaRex.Core
{
    /// <summary>
    /// Device type codes of the standard device classes. ProgrammableDevices is 4096, the controller type that
    /// callers in this repository use (161's PLC_DEVICE, 176, 061); DeviceTypeTranslater refines ES9x3 and 4096 as two
    /// codes, so ES9x3 differs from it. The other values this build numbers.
    /// </summary>
    public enum Standard
    {
        ProgrammableDevices = 4096,
        SafetyControls = 4097,
        Drives = 4098,
        HMIs = 4099,
        ES9x3 = 4102,
        DS9x3 = 4103,
    }
}
