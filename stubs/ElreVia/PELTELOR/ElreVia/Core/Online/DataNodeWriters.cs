// Stand-in of the host (IDE core) type DataNodeWriters: a plain replacement so the parts compile and run; not the real host.
using System.Text;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Members of IDataNodeWriter as the parts call them, written through its own members.</summary>
    public static class DataNodeWriters
    {
        /// <summary>Writes the string in the encoding, ended by a zero byte.</summary>
        public static void Write(this IDataNodeWriter writer, string value, Encoding encoding)
        {
            writer.Write(encoding.GetBytes(value ?? string.Empty));
            writer.Write((byte)0);
        }
    }
}
