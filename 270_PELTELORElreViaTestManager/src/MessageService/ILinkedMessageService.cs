using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>
    /// This interface contains the functions provided by <b>MessageService</b> concerning the linking of message services and
    /// suspending the forwarding of messages to original message service.
    /// </summary>
    [ReleasedInterface]
    public interface ILinkedMessageService: IMessageService
    {
        /// <summary>The original message service.</summary>
        IMessageService OriginalService { get; set; }

        /// <summary>If true then this service is declared as a filter, which means that PromptForServerFallback property is set to false</summary>
        bool IsFilter { get; }

        /// <summary>Add a linked message service, the messages that are filtered in that service are removed in this service.</summary>
        void Add(ILinkedMessageService service);

        /// <summary>Remove a linked message service.</summary>
        void Remove(ILinkedMessageService service);
    }
}
