/*
 * Polarity values NO = 0 and NC = 1, with Unknown at -1.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public enum InputPolarity
    {
        NO = 0,
        NC = 1,

        Unknown = -1
    }
}
