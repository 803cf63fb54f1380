// Stand-in of the host (IDE core) type IMessageConsumer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>Takes the messages a long-running job reports.</summary>
    public interface IMessageConsumer
    {
        void Consume(Severity severity, string stText);
    }
}
