using System;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Error Directory Type
    /// </summary>
    public enum ErrorDirectory
    {
        /// <summary>
        /// The numeric values are explicit: Right is 0 and Left is 1.
        /// </summary>
        Right = 0, Left = 1
    }    
}
