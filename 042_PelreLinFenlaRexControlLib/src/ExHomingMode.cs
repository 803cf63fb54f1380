using System;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// The type used for coding the homing modes for alternative drives (IEC 61800-7 CiA 402).
    /// This is extended homing mode,
    /// </summary>
    public enum ExHomingMode
    {
        /// <summary>
        /// Negative home switch before the Home switch
        /// </summary>
        [LocalizedDescription("ModeNegative4", typeof(Resources))]
        ModeNegative4 = -4,
        /// <summary>
        /// Positivet home switch before the Home switch
        /// </summary>
        [LocalizedDescription("ModeNegative3", typeof(Resources))]
        ModeNegative3 = -3,
        /// <summary>
        /// Negativelimit switch before the Home switch
        /// </summary>
        [LocalizedDescription("ModeNegative2", typeof(Resources))]
        ModeNegative2 = -2,
        /// <summary>
        /// Positive limit switch before the Home switch
        /// </summary>
        [LocalizedDescription("ModeNegative1", typeof(Resources))]
        ModeNegative1 = -1,
        
        /// <summary>
        /// Mode 1, use left limit switch as negative limit and home switch as homing signal
        /// </summary>
        [LocalizedDescription("MODE1", typeof(Resources))]
        Mode1 = 1,
        /// <summary>
        /// Mode 2, use right limit switch as positive limit and home switch as homing signal
        /// </summary>
        [LocalizedDescription("MODE2", typeof(Resources))]
        Mode2 = 2,
        /// <summary>
        /// Mode 3, use home switch only
        /// </summary>
        [LocalizedDescription("MODE3", typeof(Resources))]
        Mode3 = 3,
        /// <summary>
        /// Mode 4, use home switch only
        /// </summary>
        [LocalizedDescription("MODE4", typeof(Resources))]
        Mode4 = 4,
        /// <summary>
        /// Mode 5, use home switch only
        /// </summary>
        [LocalizedDescription("MODE5", typeof(Resources))]
        Mode5 = 5,
        /// <summary>
        /// Mode 6, use home switch only
        /// </summary>
        [LocalizedDescription("MODE6", typeof(Resources))]
        Mode6 = 6,
        /// <summary>
        /// Mode 7, use home switch only
        /// </summary>
        [LocalizedDescription("MODE7", typeof(Resources))]
        Mode7 = 7,
        /// <summary>
        /// Mode 8, use home switch only
        /// </summary>
        [LocalizedDescription("MODE8", typeof(Resources))]
        Mode8 = 8,
        /// <summary>
        /// Mode 9, use home switch only
        /// </summary>
        [LocalizedDescription("MODE9", typeof(Resources))]
        Mode9 = 9,
        /// <summary>
        /// Mode 10, use home switch only
        /// </summary>
        [LocalizedDescription("MODE10", typeof(Resources))]
        Mode10 = 10,
        /// <summary>
        /// Mode 11, use home switch only
        /// </summary>
        [LocalizedDescription("MODE11", typeof(Resources))]
        Mode11 = 11,
        /// <summary>
        /// Mode 12, use home switch only
        /// </summary>
        [LocalizedDescription("MODE12", typeof(Resources))]
        Mode12 = 12,
        /// <summary>
        /// Mode 13, use home switch only
        /// </summary>
        [LocalizedDescription("MODE13", typeof(Resources))]
        Mode13 = 13,
        /// <summary>
        /// Mode 14, use home switch only
        /// </summary>
        [LocalizedDescription("MODE14", typeof(Resources))]
        Mode14 = 14,
        /// <summary> 
        /// negative limit switch
        /// </summary>
        [LocalizedDescription("MODE17", typeof(Resources))]
        Mode17 = 17,
        /// <summary>
        /// positive limit switch
        /// </summary>
        [LocalizedDescription("MODE18", typeof(Resources))]
        Mode18 = 18,
        /// <summary>
        /// Index Pulse (Z-phase) in negative direction
        /// </summary>
        [LocalizedDescription("MODE19", typeof(Resources))]
        Mode19 = 19,
        /// <summary>
        /// Index Pulse (Z-phase) in positive direction
        /// </summary>
        [LocalizedDescription("MODE20", typeof(Resources))]
        Mode20 = 20,
        /// <summary>
        /// Mode 21, use home switch only
        /// </summary>
        [LocalizedDescription("MODE21", typeof(Resources))]
        Mode21 = 21,
        /// <summary>
        /// Mode 22, use home switch only
        /// </summary>
        [LocalizedDescription("MODE22", typeof(Resources))]
        Mode22 = 22,
        /// <summary>
        /// Mode 23, use home switch only
        /// </summary>
        [LocalizedDescription("MODE23", typeof(Resources))]
        Mode23 = 23,
        /// <summary>
        /// Mode 24, use home switch only
        /// </summary>
        [LocalizedDescription("MODE24", typeof(Resources))]
        Mode24 = 24,
        /// <summary>
        ///  use negative limit only
        /// </summary>

        [LocalizedDescription("MODE25", typeof(Resources))]
        Mode25 = 25,
        /// <summary>
        ///  use positive limit only
        /// </summary>
        [LocalizedDescription("MODE26", typeof(Resources))]
        Mode26 = 26,
        /// <summary>
        ///  use negative limit only
        /// </summary>

        [LocalizedDescription("MODE27", typeof(Resources))]
        Mode27 = 27,
        /// <summary>
        ///  use positive limit only
        /// </summary>
        [LocalizedDescription("MODE28", typeof(Resources))]
        Mode28 = 28,
        /// <summary>
        ///  use negative limit only
        /// </summary>
        [LocalizedDescription("MODE29", typeof(Resources))]
        Mode29 = 29,
        /// <summary>
        ///  use positive limit only
        /// </summary>
        [LocalizedDescription("MODE30", typeof(Resources))]
        Mode30 = 30,

        //Current threshold homing mode (see page 149)
        /// <summary>
        /// In this mode with positive-sense homing, the motor moves in the positive direction until the positive limit is reached. The drive then reverses direction and the motor moves through the index pulse.
        /// </summary>
        [LocalizedDescription("MODE33", typeof(Resources))]
        Mode33 = 33,
        /// <summary>
        /// In this mode with negative-sense homing, the motor moves in the negative direction until the negative limit is reached. The drive then reverses direction and the motor moves through the index pulse.
        /// </summary>
        [LocalizedDescription("MODE34", typeof(Resources))]
        Mode34 = 34,
        /// <summary>
        /// In this mode, the motor drive mechanism seeks its mechanical stop with the homing-current limit.
        /// Phidget21 API currently does not provide a way to control the homing-current limit 
        /// </summary>
        [LocalizedDescription("MODE35", typeof(Resources))]
        Mode35 = 35


    }//enum ExHomingMode
}//namespace PelreLin.FenlaRex.ControlLib
