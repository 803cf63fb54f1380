// Stand-in of the host (IDE core) type MessageStore: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.MessageStorage
{
    /// <summary>The message store of the stand-in host: messages held in memory, by category.</summary>
    [TypeGuid("{6C1F2E0A-3B7D-4E59-9A41-2D8C5F7B1E03}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageStorage")]
    public class MessageStore : IMessageStorage2
    {
        readonly List<KeyValuePair<IMessageCategory, IMessage>> _messages = new List<KeyValuePair<IMessageCategory, IMessage>>();
        readonly List<IMessageCategory> _categories = new List<IMessageCategory>();

        public event MessageEventHandler MessageAdded;

        public event MessageCategoryEventHandler MessagesCleared;

        /// <summary>The stand-in removes messages only by category (MessagesCleared), never some of a category.</summary>
        public event System.EventHandler<MessagesRemovedEventArgs> MessagesRemoved { add { } remove { } }

        public IMessageCategory[] Categories
        {
            get { lock (_messages) { return _categories.ToArray(); } }
        }

        public void AddMessage(IMessageCategory category, IMessage message)
        {
            lock (_messages)
            {
                if (!_categories.Contains(category))
                    _categories.Add(category);
                _messages.Add(new KeyValuePair<IMessageCategory, IMessage>(category, message));
            }
            MessageAdded?.Invoke(category, message);
        }

        public IMessage[] GetMessages(IMessageCategory category)
        {
            lock (_messages)
            {
                return _messages.Where(m => Equals(m.Key, category)).Select(m => m.Value).ToArray();
            }
        }

        public IMessage[] GetMessages(IMessageCategory category, Severity severities)
        {
            return GetMessages(category).Where(m => (m.Severity & severities) != 0).ToArray();
        }

        public void ClearMessages(IMessageCategory category)
        {
            lock (_messages)
            {
                _messages.RemoveAll(m => Equals(m.Key, category));
            }
            MessagesCleared?.Invoke(category);
        }
    }
}
