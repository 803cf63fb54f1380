/*
 * Four states; None is zero, so it is the enum's default value.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public enum ConsistenceState
    {
        None = 0,
        OK,
        Recoverable,
        Fatal
    }
}
