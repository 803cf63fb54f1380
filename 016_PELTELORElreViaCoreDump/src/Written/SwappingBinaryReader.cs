// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;
using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// Reads a core dump. "Meta" values (table of contents, section headers) are in the byte order the dump's
    /// header names; "native" values (pointers and stack addresses of the controller) are in the byte order of
    /// the application's code generator. Values in the other byte order than this machine's are swapped.
    /// </summary>
    internal class SwappingBinaryReader
    {
        readonly BinaryReader _binReader;
        readonly bool _bSwapMeta;
        readonly bool _bSwapNative;

        internal SwappingBinaryReader(BinaryReader binReader, bool bMetaMotorola, bool bNativeMotorola)
        {
            _binReader = binReader;
            _bSwapMeta = bMetaMotorola == BitConverter.IsLittleEndian;
            _bSwapNative = bNativeMotorola == BitConverter.IsLittleEndian;
        }

        internal BinaryReader BinReader { get { return _binReader; } }

        internal long Position
        {
            get { return _binReader.BaseStream.Position; }
            set { _binReader.BaseStream.Position = value; }
        }

        internal byte ReadByte()
        {
            return _binReader.ReadByte();
        }

        internal byte[] ReadBytes(int count)
        {
            return _binReader.ReadBytes(count);
        }

        internal ushort MetaReadUInt16() { return BitConverter.ToUInt16(Read(2, _bSwapMeta), 0); }

        internal int MetaReadInt32() { return BitConverter.ToInt32(Read(4, _bSwapMeta), 0); }

        internal uint MetaReadUInt32() { return BitConverter.ToUInt32(Read(4, _bSwapMeta), 0); }

        internal ulong MetaReadUInt64() { return BitConverter.ToUInt64(Read(8, _bSwapMeta), 0); }

        internal uint NativeReadUInt32() { return BitConverter.ToUInt32(Read(4, _bSwapNative), 0); }

        internal ulong NativeReadUInt64() { return BitConverter.ToUInt64(Read(8, _bSwapNative), 0); }

        byte[] Read(int count, bool bSwap)
        {
            byte[] bytes = _binReader.ReadBytes(count);
            if (bytes.Length < count)
                throw new EndOfStreamException();
            if (bSwap)
                Array.Reverse(bytes);
            return bytes;
        }
    }
}
