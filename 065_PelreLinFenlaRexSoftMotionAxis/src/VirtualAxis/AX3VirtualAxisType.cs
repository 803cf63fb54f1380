/*
 * Holds the parameter ids, IEC type names and sub-component keys that the virtual-axis models and
 * the validator use to reach connector parameters. It also decides whether a device is a virtual
 * axis by asking the shared editor configuration to match it against Constants.VIRTUAL_AXIS.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis
{
    public class AX3VirtualAxisType
    {
        public const long VIRTUAL_ENABLED_ID = 1040L;
        public const long MOVEMENT_TYPE_ID = 1060L;
        public const long POSITION_PERIOD_ID = 1061L;
        public const long IS_SOFTWARE_LIMIT_ACTIVATER_ID = 1205L;
        public const long LIMIT_POSITIVE_ID = 1200L;
        public const long LIMIT_NEGATIVE_ID = 1201L;
        public const long LIMIT_DECELERATION_ID = 1203L;
        public const long ERROR_MAX_DISTANCE_ID = 1250L;
        public const long MAX_DECELERATION_ID = 1133L;
        public const long RAMP_TYPE = 1062L;
        public const long RATIO_TECH_UNITS_DENOM = 1051L;
        public const long RATIO_TECH_UNITS_NUM = 1052L;
        /// <summary>
        /// These ids start at 2147483648, one above Int32.MaxValue, so they fit only because the
        /// constants are long.
        /// </summary>
        public const long TRANS_MECH_PARAMETER_ID = 2147483648L;
        public const long SCALING_INCS_ID = 2147483649L;
        public const long SCALING_MOTOR_TURNS2 = 2147483650L;
        public const long SCALING_GEAR_OUTPUT1 = 2147483651L;
        public const long SCALING_UNITS_ID = 2147483652L;
        public const long SCALING_INVERT_DIRECTION = 2147483653L;
        public const string INT_TYPE = "std:INT";
        public const string DINT_TYPE = "std:DINT";
        public const string BOOL_TYPE = "std:BOOL";
        public const string PARAMETER_NAME_TRANS_MECH = "MechanismType";
        public const string PARAMETER_NAME_SCALING_INCS = "ScalingIncs";
        public const string PARAMETER_NAME_SCALING_MOTOR_TURNS2 = "ScalingMotorTurns2";
        public const string PARAMETER_NAME_SCALING_GEAR_OUTPUT1 = "ScalingGearOuput1";
        public const string PARAMETER_NAME_SCALING_UNITS = "ScalingUnits";
        public const string PARAMETER_NAME_SCALING_INVERT_DIRECTION = "InvertDirection";

        /// <summary>
        /// Matches an existing device object. The object is passed on through an as-cast to
        /// IDeviceObject5, so an object of another kind reaches IsMatchedDevice as null.
        /// </summary>
        public static bool Match(IDeviceObject deviceObject)
        {
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.VIRTUAL_AXIS);
        }

        /// <summary>
        /// Matches by identification alone, which is what Validator.GetMatch uses when only an
        /// identification is at hand.
        /// </summary>
        public static bool Match(IDeviceIdentification id)
        {
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.VIRTUAL_AXIS);
        }
    }
}
