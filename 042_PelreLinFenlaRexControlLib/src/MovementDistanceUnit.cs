using System.ComponentModel;

namespace PelreLin.FenlaRex.ControlLib
{
    public enum MovementDistanceUnit
    {
        /// <summary>
        /// Plain Description attributes, not localized ones like the other enums.
        /// </summary>
        [Description("[ mm ]")]
        mm = 0,

        [Description("[ μm ]")]
        um = 1,

        [Description("[ nm ]")]
        nm = 2
    }//enum MovementDistanceUnit
}//namespace PelreLin.FenlaRex.ControlLib
