// Stand-in of the host (IDE core) type IMessage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>A message of the message store, optionally at a position in an object of a project.</summary>
    public interface IMessage
    {
        string Text { get; }

        Severity Severity { get; }

        int ProjectHandle { get; }

        System.Guid ObjectGuid { get; }

        long Position { get; }

        short PositionOffset { get; }

        short Length { get; }
    }
}
