/*
 * Event data naming a logical channel and a mouse-over flag, both get-only and fixed by the
 * constructor.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public class LogicalFunctionMouseOverEventArgs : EventArgs
    {
        public LogicalFunctionMouseOverEventArgs(ILogicalChannel logicalChannel, bool isMouseOver)
        {
            LogicalChannle = logicalChannel;
            IsMouseOver = isMouseOver;
        }

        public bool IsMouseOver { get; }

        public ILogicalChannel LogicalChannle { get; }
    }
}
