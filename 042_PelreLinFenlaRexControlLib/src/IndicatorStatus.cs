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
        Abnormal,
        // The light names 039 (commissioning) uses, as the same three lights (added for this build).
        Off = Idle,
        Gray = Idle,
        On = Normal,
        Green = Normal,
        Error = Abnormal,
        Red = Abnormal
    }//enum IndicatorStatus
}//namespace PelreLin.FenlaRex.ControlLib
