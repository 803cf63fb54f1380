namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    /// <summary>
    /// The values start at 0, but the displayed mode numbers start at 1, so Mode 1 is 0 and Mode 6
    /// is 5.
    /// </summary>
    public enum CounterModeType2
    {
        /// <summary>
        /// Mode 1:Up/Down
        /// </summary> 
        MODE_UD = 0,
        /// <summary>
        /// Mode 2
        /// </summary> 
        MODE_UDR = 1,
        /// <summary>
        /// Mode 3
        /// </summary> 
        MODE_UDRE = 2,
        /// <summary>
        /// Mode 4
        /// </summary> 
        MODE_UDRE2 = 3,
        /// <summary>
        /// Mode 5:P/Dir
        /// </summary> 
        MODE_PAB = 4,
        /// <summary>
        /// Mode 6
        /// </summary> 
        MODE_UDRE3 = 5
    }
}
