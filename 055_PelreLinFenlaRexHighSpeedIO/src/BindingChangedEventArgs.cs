/*
 * Event data carrying a nullable physical channel id, set only by the constructor and read-only to
 * callers.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public class BindingChangedEventArgs : EventArgs
    {
        public int? PhysicalChannelId { get; private set; }

        public BindingChangedEventArgs(int? physicalChanId)
        {
            PhysicalChannelId = physicalChanId;
        }
    }
}
