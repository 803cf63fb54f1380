/*
 * Logical channel with a LogicalChannelType and a logical name; UpdateBinding receives the
 * physical channel to bind.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface ILogicalChannel : IChannel
    {
        LogicalChannelType Type { get; }

        string LogicalName { get; }

        void UpdateBinding(IPhysicalChannel physicalChan);
    }
}
