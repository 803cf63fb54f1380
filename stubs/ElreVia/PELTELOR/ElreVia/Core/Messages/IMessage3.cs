// Stand-in of the host (IDE core) type IMessage3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>A message that can show details (its handler is called with the message and the handler's data).</summary>
    public interface IMessage3 : IMessage2
    {
        MessageDetailsHandler DetailsHandler { get; }

        object DetailsHandlerData { get; }
    }
}
