// Missing vendor code (RenvoMex.IndustrialCtrls.Buttons), written for part 157: the event data of the ButtonChangeState delegate.
using System;

namespace RenvoMex.IndustrialCtrls.Buttons
{
    /// <summary>
    /// Event data raised when a button changes state; no part of this build reads data from it.
    /// </summary>
    public class LBButtonEventArgs : EventArgs
    {
    }
}
