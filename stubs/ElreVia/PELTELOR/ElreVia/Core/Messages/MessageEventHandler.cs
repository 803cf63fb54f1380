// Stand-in of the host (IDE core) type MessageEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    public delegate void MessageEventHandler(IMessageCategory category, IMessage message);
}
