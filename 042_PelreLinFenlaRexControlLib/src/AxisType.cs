/*
 * Names the two kinds of axis, rotary and linear, each with a LocalizedDescription resource key.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    public enum AxisType
    {
        [LocalizedDescription("ROTARYAXIS", typeof(Resources))]
        RotaryAxis = 0,
        [LocalizedDescription("LINEARAXIS", typeof(Resources))]
        LinearAxis = 1
    }
}
