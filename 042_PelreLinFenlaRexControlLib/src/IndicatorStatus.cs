namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Indicator Light Status
    /// </summary>
    public enum IndicatorStatus
    {
        /// <summary>
        /// Default grey
        /// </summary>
        Idle,
        /// <summary>
        /// Green
        /// </summary>
        Normal,
        /// <summary>
        /// Red
        /// </summary>
        Abnormal
    }//enum IndicatorStatus
}//namespace PelreLin.FenlaRex.ControlLib
