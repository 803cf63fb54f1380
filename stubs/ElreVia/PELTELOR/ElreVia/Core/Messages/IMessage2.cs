// Stand-in of the host (IDE core) type IMessage2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>A message with its own font colour.</summary>
    public interface IMessage2 : IMessage
    {
        System.Drawing.Color FontColor { get; }
    }
}
