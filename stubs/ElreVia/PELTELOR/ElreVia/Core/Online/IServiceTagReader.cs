// Stand-in of the host (IDE core) type IServiceTagReader: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A tag of a reply: data read from the start on, or (complex tag) the tags it holds.</summary>
    public interface IServiceTagReader
    {
        uint TagId { get; }

        bool IsDataTag { get; }

        ushort ReadUShort();

        /// <summary>Reads one byte of the tag's data.</summary>
        byte ReadByte();

        /// <summary>The data not read yet.</summary>
        byte[] ReadBytes();

        /// <summary>The text up to the next zero byte (or the end of the tag), in the encoding.</summary>
        string ReadString(System.Text.Encoding encoding);

        IServiceTagEnumerator GetEnumerator();
    }
}
