// Stand-in of the host (IDE core) type IServiceReader: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A controller's reply: its top-level tags.</summary>
    public interface IServiceReader
    {
        IServiceTagEnumerator GetEnumerator();

        /// <summary>The header of the reply (its service group and service).</summary>
        IServiceHeader Header { get; }

        /// <summary>The content of the reply as received (its tags, encoded; 138 hands it on unread).</summary>
        byte[] GetContent();
    }
}
