// Missing vendor code (RenvoMex.IndustrialCtrls.Knobs), written for part 157: the event data of the KnobChangeValue delegate.
using System;

namespace RenvoMex.IndustrialCtrls.Knobs
{
    /// <summary>
    /// Event data raised when a knob changes value; no part of this build reads data from it.
    /// </summary>
    public class LBKnobEventArgs : EventArgs
    {
    }
}
