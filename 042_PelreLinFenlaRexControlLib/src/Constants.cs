/*
 * Shared string keys for direction, reversal, sign and homing-mode settings, plus one quick-stop
 * deceleration value.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    public static class Constants
    {
        public const string COMMON_CW_CCW = "Common";
        public const string ENCODER_CW_CCW = "Encoder";
        public const string AXIS_GENERAL_SETTING_CCW = "CCW";
        public const string AXIS_GENERAL_SETTING_CW = "CW";
        public const string REVERSE_OFF = "ReverseOff";
        public const string REVERSE_ON = "ReverseOn";
        public const string POSITIVE = "Positive";
        public const string NEGATIVE = "Negative";

        /// <summary>
        /// Unlike the const fields, these are static readonly, so other assemblies read them at run
        /// time rather than compiling in copies.
        /// </summary>
        public static readonly string HOMING_MODE_CIA402 = "CIA402";
        public static readonly string HOMING_MODE_IMSBU = "IMSBU";
        public const double QUICK_STOP_DECELERATION_VALUE = 1.797E+308;
    }
}
