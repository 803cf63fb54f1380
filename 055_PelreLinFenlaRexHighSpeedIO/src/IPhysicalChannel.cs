/*
 * Physical channel whose Owner list can hold several logical channels, added through AddOwner and
 * removed through RemoveOwner. AcceptableType is a LogicalChannelType flags value, so it can name
 * several kinds at once.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IPhysicalChannel : IPhysicalChannelBase, IChannel
    {
        int Id { get; }

        IList<ILogicalChannel> Owner { get; }

        LogicalChannelType AcceptableType { get; }

        bool IsValidType(LogicalChannelType type);

        bool AddOwner(ILogicalChannel owner);

        void RemoveOwner(ILogicalChannel owner);

        string GetDisplayName();
        LogicalChannelType SetAcceptableType(LogicalChannelType newType);
    }
}
