namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Available input channel.
    /// </summary>
    public enum InputHWChannel
    {
        /// <summary>
        /// None of available channel (-1)
        /// </summary>
        None = -1,

        /// <summary>
        /// Chennel (0)
        /// </summary>
        IN0,

        /// <summary>
        /// Chennel (1)
        /// </summary>
        IN1,

        /// <summary>
        /// Chennel (2)
        /// </summary>
        IN2,

        /// <summary>
        /// Chennel (3)
        /// </summary>
        IN3,

        /// <summary>
        /// Chennel (4)
        /// </summary>
        IN4,

        /// <summary>
        /// Chennel (5)
        /// </summary>
        IN5,

        /// <summary>
        /// Chennel (6)
        /// </summary>
        IN6,

        /// <summary>
        /// Chennel (7)
        /// </summary>
        IN7,

        /// <summary>
        /// Chennel (8)
        /// </summary>
        IN8,

        /// <summary>
        /// Chennel (9)
        /// </summary>
        IN9,

        /// <summary>
        /// Chennel (10)
        /// </summary>
        IN10,

        /// <summary>
        /// Chennel (11)
        /// </summary>
        IN11,

        /// <summary>
        /// Chennel (12)
        /// </summary>
        IN12,

        /// <summary>
        /// Chennel (13)
        /// </summary>
        IN13,

        /// <summary>
        /// Chennel (14)
        /// </summary>
        IN14,

        /// <summary>
        /// Chennel (15)
        /// </summary>
        IN15
    }//enum InputHWChannel
}//namespace PelreLin.FenlaRex.ControlLib
