/*
 * Rising and Faling are separate bits, so Rising_Faling is 3; Unknown is -1.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public enum InterruptMode
    {
        Diable = 0,
        Rising = 1 << 0,            // 1
        Faling = 1 << 1,            // 2
        Rising_Faling = Rising | Faling,

        Unknown = -1
    }
}
