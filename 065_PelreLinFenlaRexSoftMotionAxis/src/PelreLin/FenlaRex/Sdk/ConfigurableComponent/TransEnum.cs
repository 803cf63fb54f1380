/*
 * Transition codes 0 to 4 used by SDOParamConfig, with UNKNOWN as -1.
 */
namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public enum TransEnum
    {
        PS = 0x00,
        SO = 0x01,
        SP = 0x02,
        OP = 0x03,
        OS = 0x04,
        UNKNOWN = -1
    }
}
