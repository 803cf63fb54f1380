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

        /// <summary>The messages removed, where the remover names them; else empty.</summary>
        public MessagesRemovedEventArgs(IMessageCategory category, IMessage[] messages)
            : this(category, m => System.Array.IndexOf(messages, m) >= 0)
        {
            Messages = messages;
        }

        public IMessageCategory Category { get; }

        public IMessage[] Messages { get; } = new IMessage[0];

        /// <summary>Whether the message is one of those removed.</summary>
        public bool Match(IMessage message)
        {
            return _match != null && _match(message);
        }
    }
}
