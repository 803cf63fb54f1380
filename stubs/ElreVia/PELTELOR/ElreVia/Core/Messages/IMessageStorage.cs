// Stand-in of the host (IDE core) type IMessageStorage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>The message store: messages by category.</summary>
    public interface IMessageStorage
    {
        IMessageCategory[] Categories { get; }

        void AddMessage(IMessageCategory category, IMessage message);

        IMessage[] GetMessages(IMessageCategory category);

        /// <summary>The messages of the category whose severity is one of the flags in <paramref name="severities"/>.</summary>
        IMessage[] GetMessages(IMessageCategory category, Severity severities);

        void ClearMessages(IMessageCategory category);

        event MessageEventHandler MessageAdded;
    }
}
