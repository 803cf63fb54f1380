// Stand-in of the host (IDE core) type IDataNodeWriter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A tag of a request that holds data (numbers are written in Intel byte order).</summary>
    public interface IDataNodeWriter
    {
        void Write(byte value);

        void Write(uint value);

        /// <summary>Writes a 16-bit number (Intel byte order).</summary>
        void Write(ushort value);

        void Write(byte[] data);

        /// <summary>Writes the text in the encoding, without a terminating zero.</summary>
        void Write(string stText, System.Text.Encoding encoding);

        /// <summary>Pads the data with the byte up to the tag's alignment.</summary>
        void AlignWithFillByte(byte fill);
    }
}
