// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The compression of the memory area data of a core dump.</summary>
    internal interface ICompression
    {
        /// <summary>Writes the first nCount bytes of data.</summary>
        void Encode(BinaryWriter binWriter, byte[] data, int nCount);

        /// <summary>Writes nCount zero bytes (e.g. in place of code).</summary>
        void WriteZero(BinaryWriter binWriter, int nCount);

        /// <summary>Reads into data until it is full; returns the number of bytes read.</summary>
        uint Decode(byte[] data, BinaryReader binReader);
    }
}
