/*
 * Event data pairing a logical function with an enabled flag; both are set once in the constructor
 * and read-only to callers.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public class FunctionEnabledEventArgs : EventArgs
    {
        public FunctionEnabledEventArgs(ILogicalFunction logicalFunc, bool enabled)
        {
            LogicalFunction = logicalFunc;
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }

        public ILogicalFunction LogicalFunction { get; private set; }

    }
}
