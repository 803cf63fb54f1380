using System;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Holds fixed parameter ids, CoE object dictionary addresses, names and numeric limits shared
    /// by the light axis configuration; every member is a compile-time constant.
    /// </summary>
    internal static class SoftMotionLightAxisType
    {
        #region Constants

        /// <summary>
        /// ParameterId of parameter "Virtual enabled".
        /// </summary>
        public const long VIRTUAL_ENABLED_ID = 1040;

        /// <summary>
        /// Id of the deceleration parameter
        /// </summary>
        public const long MAX_DECELERATION_ID = 1133;

        /// <summary>
        /// The parameter name of min position limit.
        /// </summary>
        public const string PARAMETER_NAME_MIN_POSITION_LIMIT = "Min position limit";

        /// <summary>
        /// The parameter name of max position limit.
        /// </summary>
        public const string PARAMETER_NAME_MAX_POSITION_LIMIT = "Max position limit";

        /// <summary>
        /// Index of CoE object dictionary of min position limit.
        /// </summary>
        public const ushort MIN_POSITION_LIMIT_INDEX = 24701;

        /// <summary>
        /// Subindex of CoE object dictionary of min position limit.
        /// </summary>
        public const byte MIN_POSITION_LIMIT_SUBINDEX = 1;

        /// <summary>
        /// Index of CoE object dictionary of max position limit.
        /// </summary>
        public const ushort MAX_POSITION_LIMIT_INDEX = 24701;

        /// <summary>
        /// Subindex of CoE object dictionary of max position limit.
        /// </summary>
        public const byte MAX_POSITION_LIMIT_SUBINDEX = 2;

        /// <summary>
        /// Invalid value of the min position limit.
        /// </summary>
        public const uint INVALID_VALUE_OF_MIN_POSITION_LIMIT = 2147483648;

        /// <summary>
        /// Invalid value of the max position limit.
        /// </summary>
        public const uint INVALID_VALUE_OF_MAX_POSITION_LIMIT = 2147483647;

        /// <summary>
        /// Invalid value of the 5621 min position limit.
        /// </summary>
        public const uint INVALID_VALUE_OF_5621_MIN_POSITION_LIMIT = 0;

        /// <summary>
        /// Invalid value of the 5621 max position limit.
        /// </summary>
        public const uint INVALID_VALUE_OF_5621_MAX_POSITION_LIMIT = 0;

        /// <summary>
        /// Parameter id of movement type
        /// </summary>
        public const long MOVEMENT_TYPE_ID = 1060;

        /// <summary>
        /// ParameterId of parameter "Position period".
        /// </summary>
        public const long POSITION_PERIOD_ID = 1061;

        /// <summary>
        /// Ids from 0x80000001 upward sit above the positive range of a 32-bit int, so they are
        /// stored as long to keep them positive and comparable with the other parameter ids.
        /// </summary>
        public const long IS_SOFTWARE_LIMIT_ACTIVATER_ID = 0x80000002;

        public const long LIMIT_POSITIVE_ID = 0x80000004;

        public const long LIMIT_NEGATIVE_ID = 0x80000003;

        public const long RAMP_TYPE = 0x80000006;

        /// <summary>
        /// The id of the parameter "Dirty".
        /// </summary>
        public const long PARAMETER_ID_DIRTY = 0x80000001;

        /// <summary>
        /// The name of the parameter "Dirty".
        /// </summary>
        public const string PARAMETER_NAME_DIRTY = "Dirty";

        /// <summary>
        /// Shares the 0x8000000x id block with the other parameter ids here, so a new id in this
        /// block must not reuse any of its values.
        /// </summary>
        public const long PARAMETER_ID_MAX_RESOLUTION = 0x80000005;

        /// <summary>
        /// Index of CoE object dictionary of profile type.
        /// </summary>
        public const ushort UNIT_PROFILE_TYPE_INDEX = 0x6086;

        /// <summary>
        /// Subindex of CoE object dictionary of profile type.
        /// </summary>
        public const byte UNIT_PROFILE_TYPE_SUBINDEX = 0x0;

        /// <summary>
        /// The parameter name of profile type.
        /// </summary>
        public const string PARAMETER_NAME_PROFILE_TYPE = "Motion Profile Velocity";

        /// <summary>
        /// A numerator and denominator of 1 give a unit ratio of 1:1, so values pass through
        /// unscaled until changed.
        /// </summary>
        public const uint UNIT_NUMERATOR_DEFAULT_VALUE = 1;

        public const uint UNIT_DENOMINATOR_DEFAULT_VALUE = 1;

        /// <summary>
        /// Unlike the 0x8000000x ids, this id lies in the ordinary positive range (0x898 is 2200).
        /// </summary>
        public const long PARAMETER_ID_INVERT_HOME_OFFSET = 0x898;

        /// <summary>
        /// Index of CoE object dictionary of encoder pules per revolution.
        /// </summary>
        public const ushort ENCODER_PULSES_PER_REVOLUTION_INDEX = 0x300A;

        /// <summary>
        /// Subindex of CoE object dictionary of encoder pules per revolution.
        /// </summary>
        public const byte ENCODER_PULSES_PER_REVOLUTION_SUBINDEX = 0x2;

        /// <summary>
        /// Index of CoE object dictionary of encoder type.
        /// </summary>
        public const ushort ENCODER_TYPE_SELECTION_INDEX = 0x300A;

        /// <summary>
        /// Subindex of CoE object dictionary of encoder type.
        /// </summary>
        public const byte ENCODER_TYPE_SELECTION_SUBINDEX = 0x1;

        /// <summary>
        /// The parameter name of min velocity position limit.
        /// </summary>
        public const string VEL_POS_PARAMETER_NAME_MIN_POSITION_LIMIT = "Linear axis software limits - Negative";

        /// <summary>
        /// The parameter name of max velocity position limit.
        /// </summary>
        public const string VEL_POS_PARAMETER_NAME_MAX_POSITION_LIMIT = "Linear axis software limits - Positive";

        /// <summary>
        /// Id of VelocityModeMotorParameters.EncoderConnected.
        /// </summary>
        public const long PARAMETER_ID_ENCODER_CONNECTED = 0x8000000b;
        #endregion Constants
        
        /// <summary>
        /// Limits used when checking motor and encoder settings; the frequency bound is a double
        /// while the counts are unsigned integers.
        /// </summary>
        public const double MAX_FREQUENCY_VALUE = 599;
        public const uint MIN_PULSES_PER_REVOLUTION = 1;
        public const uint MAX_POLE_NUMBER_IM = 64;
        public const uint MIN_POLE_NUMBER_IM = 2;
        public const double S_CURVE_MAX_VALUE = 25;
        public const uint DEFAULT_ENCODER_PULSES_PER_REVOLUTION_VALUE = 1;
        public const ushort RATED_SPEED_FACTOR = 120;
        /// <summary>
        /// A value shown as 12.5 becomes 1250 when written with this multiplier, or 125 with the
        /// ten multiplier.
        /// </summary>
        public const uint UI_TO_SDO_MULTIPLIER = 100;
        public const uint UI_TO_SDO_TEN_MULTIPLIER = 10;
        /// <summary>
        /// A 1000 pulse encoder yields 4000 counts per revolution when multiplied by this factor.
        /// </summary>
        public const uint PPR_CONVERTER_MULTIPLE = 4;
        /// <summary>
        /// The UI value and the value written over SDO differ for this encoder type, so they are
        /// kept as a separate pair of constants.
        /// </summary>
        public const uint PPR_VALUE_TAMAGAWA = 131072;
        public const uint PPR_SDO_VALUE_TAMAGAWA = 32768;

        /// <summary>
        /// Parameter id of VelocityModeMotorParameters.SelectedEncoderType.
        /// </summary>
        public const long PARAMETER_ID_ENCODER_TYPE = 0x80000008;

        /// <summary>
        /// Parameter id of the encoder input type.
        /// </summary>
        public const long PARAMETER_ID_ENCODER_INPUT_TYPE = 0x80000009;

        /// <summary>
        /// Parameter id of VelocityModeMotorParameters.SelectedMotorType.
        /// </summary>
        public const long PARAMETER_ID_MOTOR_TYPE = 0x8000000a;
    }
}
