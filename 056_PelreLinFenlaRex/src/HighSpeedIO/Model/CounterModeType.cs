/*
 * Four counter modes with explicit integer values 0 through 3.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public enum CounterModeType
    {
        MODE_UD = 0,
        MODE_PD = 1,
        MODE_AB = 2,
        MODE_4AB = 3
    }
}
