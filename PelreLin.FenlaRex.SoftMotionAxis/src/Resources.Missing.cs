// Written for this build: strings that 065's code looks up in its Resources class but that its Resources.Designer.cs (of
// another version) lacks; the control library's text where it has one, else the part's own .resx.
namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public partial class Resources
    {
        public static string DOUBLE_VALUE_SCOPE => PelreLin.FenlaRex.ControlLib.Resources.DOUBLE_VALUE_SCOPE;
        public static string ERROR_MSG_VALUE_POSITIVE => PelreLin.FenlaRex.ControlLib.Resources.ERROR_MSG_VALUE_POSITIVE;
        public static string INVALID_PERIOD_RATIO => PelreLin.FenlaRex.ControlLib.Resources.INVALID_PERIOD_RATIO;
        public static string PERIOD_TIMES_DWRATIOTECHUNITS_NOT_INTEGRAL => PelreLin.FenlaRex.ControlLib.Resources.PERIOD_TIMES_DWRATIOTECHUNITS_NOT_INTEGRAL;
        public static string VALUE_SHOULD_NOT_BE_EMPTY => PelreLin.FenlaRex.ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
    }
}
