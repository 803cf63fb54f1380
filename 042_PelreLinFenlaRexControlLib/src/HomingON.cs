using System;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Homing ON Type
    /// </summary>
    public enum HomingON
    {
        /// <summary>
        /// Negative Limit
        /// </summary>
        [LocalizedDescription("NEGATIVE_LIMIT", typeof(Resources))]
        Negative_Limit = 0, 
        /// <summary>
        /// Positive Limit
        /// </summary>
        [LocalizedDescription("POSITIVE_LIMIT", typeof(Resources))]
        Positive_Limit = 1,
        /// <summary>
        /// Negative Home Switch
        /// </summary>
        [LocalizedDescription("NEGATIVE_HOME_SWITCH", typeof(Resources))]
        Negative_Home_Switch = 2,
        /// <summary>
        /// Positive Home Switch
        /// </summary>
        [LocalizedDescription("POSITIVE_HOME_SWITCH", typeof(Resources))]
        Positive_Home_Switch = 3,
        /// <summary>
        /// Home Switch
        /// </summary>
        [LocalizedDescription("HOME_SWITCH", typeof(Resources))]
        Home_Switch = 4,
        /// <summary>
        /// Index Pulse
        /// </summary>
        [LocalizedDescription("INDEX_PULSE", typeof(Resources))]
        Index_Pulse = 5,
        /// <summary>
        /// Current Position
        /// </summary>
        [LocalizedDescription("CURRENT_POSITION", typeof(Resources))]
        Current_Position = 6,
        /// <summary>
        /// Collision Point
        /// </summary>
        [LocalizedDescription("COLLISION_POINT", typeof(Resources))]
        Collision_Point = 7
    }//enum HomingON
}//namespace PelreLin.FenlaRex.ControlLib
