/*
 * OFF or ON; TransMechVM maps this to the config's boolean InvertDirection.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    public enum ReverseType
    {
        OFF = 0,
        ON = 1
    }
}
