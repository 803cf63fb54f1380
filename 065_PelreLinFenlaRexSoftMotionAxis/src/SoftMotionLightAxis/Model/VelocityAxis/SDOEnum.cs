/*
 * Names the velocity-axis configuration parameters by integer value, apart from the same-named
 * enum in the parent Model namespace.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model.VelocityAxis
{
    /// <summary>
    /// All index and subIndex for configured parameters of firmware management.
    /// </summary>
    public enum SDOEnum
    {
        /// <summary>
        /// Counting from 0, each later member is one greater, so TORQUE_MODE is 16; inserting a
        /// member shifts every later value.
        /// </summary>
        ENCODER_TYPE_SELECTION = 0,
        ENCODER_PULSES_PER_REVOLUTION,
        ENCODER_INPUT_TYPE,
        MOTOR_SELECTION,
        MAX_OP_FREQUENCY,
        MOTOR_RATED_FREQUENCY,
        RATED_CURRENT_IM,
        RATED_CURRENT_PM,
        RATED_POWER_IM,
        RATED_POWER_PM,
        RATED_VOLTAGE,
        RATED_SPEED_IM,
        RATED_SPEED_PM,
        POLE_NUM_IM,
        POLE_NUM_PM,
        VELOCITY_MODE,
        TORQUE_MODE
    }
}
