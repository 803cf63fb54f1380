// Stand-in of the host (IDE core) type MessageDetailsHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>Shows the details of a message.</summary>
    public delegate void MessageDetailsHandler(IMessage message, object data);
}
