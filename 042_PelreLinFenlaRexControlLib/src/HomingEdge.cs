/*
 * Lists the homing edge choices: a rising or a falling edge, on the positive or the negative side,
 * plus NoSet. Each choice carries a LocalizedDescription resource key.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Homing Edge type
    /// </summary>
    public enum HomingEdge
    {
        [LocalizedDescription("RISING_POSITIVE_SIDE", typeof(Resources))]
        Rising_Positive_Side = 0, 
        [LocalizedDescription("FALLING_POSITIVE_SIDE", typeof(Resources))]
        Falling_Positive_Side = 1,
        [LocalizedDescription("RISING_NEGATIVE_SIDE", typeof(Resources))]
        Rising_Negative_Side = 2,
        [LocalizedDescription("FALLING_NEGATIVE_SIDE", typeof(Resources))]
        Falling_Negative_Side = 3,
        /// <summary>
        /// NoSet has no explicit value, so it takes 4, the value after Falling_Negative_Side.
        /// </summary>
        [LocalizedDescription("NOSET", typeof(Resources))]
        NoSet
    }//enum HomingEdge
}//namespace PelreLin.FenlaRex.ControlLib
