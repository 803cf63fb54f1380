// Stand-in of the host (IDE core) type IMessageStorage2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>Second version: events for cleared and removed messages.</summary>
    public interface IMessageStorage2 : IMessageStorage
    {
        event MessageCategoryEventHandler MessagesCleared;

        event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;
    }
}
