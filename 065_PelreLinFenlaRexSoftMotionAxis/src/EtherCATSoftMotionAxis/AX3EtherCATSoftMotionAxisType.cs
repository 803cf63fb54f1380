/*
 * Defines the numeric parameter identifiers that the axis configuration reads from the axis
 * connector. It also holds a reserved identifier with its name, and three device identification
 * strings. AxisGeneralSettingConfig binds its components to several of these identifiers, and
 * Validator passes the two position-limit identifiers to its limit check.
 */
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis
{
    public static class AX3EtherCATSoftMotionAxisType
    {
        public const long VIRTUAL_ENABLED_ID = 1040;
        public const long MOVEMENT_TYPE_ID = 1060;
        public const long POSITION_PERIOD_ID = 1061;
        public const long IS_SOFTWARE_LIMIT_ACTIVATER_ID = 1205;
        public const long LIMIT_POSITIVE_ID = 1200;
        public const long LIMIT_NEGATIVE_ID = 1201;
        /// <summary>
        /// LIMIT_DECELERATION_ID and SOFTWARE_ERROR_DECELERATION_ID both hold 1203, so the two
        /// names address the same parameter.
        /// </summary>
        public const long LIMIT_DECELERATION_ID = 1203;
        public const long ERROR_MAX_DISTANCE_ID = 1250;
        public const long SOFTWARE_LIMITS_MAX_VELOCITY_ID = 1113;
        public const long SOFTWARE_LIMITS_MAX_ACCELERATION_ID = 1123;
        public const long SOFTWARE_LIMITS_MAX_DECELERATION_ID = 1133;
        public const long SOFTWARE_LIMITS_MAX_JERK_ID = 1143;
        public const long SOFTWARE_ERROR_DECELERATION_ID = 1203;
        public const long RAMP_TYPE = 1062;
        public const long POSITION_LAG_REACTION = 1207;
        public const long MAX_POSITION_LAG = 1208;

        /// <summary>
        /// The literal needs the L suffix because 0x80000001 is beyond the int range; as a long it
        /// is the positive value 2147483649.
        /// </summary>
        public const long MAX_RESOLUTION_RESERVED_ID = 0x80000001L;
        public const string MAX_RESOLUTION_NAME = "MaxResolution";

        public static readonly string DRIVE_R1EC_5621_ID = "1DD_0000562100100204_SM";
        public static readonly string DRIVE_ASDA_W3_ID = "1DD_1030608500000000";
        public static readonly string MODULE_ASDA_W3_ID = "1DD_10306085_0_10306085_SM";
    }
}
