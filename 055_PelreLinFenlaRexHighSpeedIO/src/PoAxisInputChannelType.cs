/*
 * Four axis input kinds, numbered 0 to 3.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public enum PoAxisInputChannelType
    {
        LSP = 0,
        LSN = 1,
        ZPhase = 2,
        HomeSwitch = 3
    }
}
