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
        nm = 2,

        // Named by 065's axis pages (another version of this enum): metres, and plain pulses when an axis has no
        // mechanism. Added for this build after the three above, so their values stay.
        [Description("[ m ]")]
        m = 3,

        [Description("[ pulse ]")]
        Pulses = 4
    }//enum MovementDistanceUnit
}//namespace PelreLin.FenlaRex.ControlLib
