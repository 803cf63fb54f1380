// Stand-in of the host (IDE core) type OnlineDeviceServiceReaderExtensions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Members 218 reads a reply tag with (extension members: the interface has implementers without them).</summary>
    public static class OnlineDeviceServiceReaderExtensions
    {
        /// <summary>A signed 16-bit value (the same two bytes as <see cref="IServiceTagReader.ReadUShort"/>).</summary>
        public static short ReadShort(this IServiceTagReader reader) => unchecked((short)reader.ReadUShort());

        /// <summary>The top-level tags of a reply, as a sequence (218 walks a reply with foreach).</summary>
        public static System.Collections.Generic.IEnumerable<IServiceTagReader> Tags(this IServiceReader reader)
        {
            IServiceTagEnumerator tags = reader.GetEnumerator();
            while (tags.MoveNext())
                yield return tags.Current;
        }
    }
}
