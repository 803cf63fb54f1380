// Stand-in of the host (IDE core) type MessagesRemovedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>Messages of a category were removed: those that the predicate matches.</summary>
    public class MessagesRemovedEventArgs : EventArgs
    {
        readonly Predicate<IMessage> _match;

        public MessagesRemovedEventArgs(IMessageCategory category, Predicate<IMessage> match)
        {
            Category = category;
            _match = match;
        }

        public IMessageCategory Category { get; }

        /// <summary>Whether the message is one of those removed.</summary>
        public bool Match(IMessage message)
        {
            return _match != null && _match(message);
        }
    }
}
