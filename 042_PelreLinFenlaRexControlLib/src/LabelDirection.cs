namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// The Direction About Label
    /// </summary>
    public enum LabelDirection
    {
        /// <summary>
        /// Up direction.
        /// </summary>
        Up, 

        /// <summary>
        /// Down direction.
        /// </summary>
        Down, 

        /// <summary>
        /// Left direction.
        /// </summary>
        Left, 

        /// <summary>
        /// Right direction
        /// </summary>
        Right
    }  //enum LabelDirection
}//namespace PelreLin.FenlaRex.ControlLib
