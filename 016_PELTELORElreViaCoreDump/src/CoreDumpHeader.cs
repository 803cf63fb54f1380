/*
 * Reads the fixed start of a core dump in order: two version bytes, one flag byte, then two
 * 16-byte GUIDs. It exposes the flag bits and the GUIDs. Load must run before the properties mean
 * anything, and it leaves the reader positioned just past the header.
 */
using System.IO;
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CoreDump
{
    internal class CoreDumpHeader : ICoreDumpHeader
    {
        private BinaryReader _binReader;

        private int _version;
        private byte _flags;
        private Guid _codeId = Guid.Empty;
        private Guid _dataId = Guid.Empty;

        internal CoreDumpHeader()
        {

        }

        internal void Load(BinaryReader binReader)
        {
            _binReader = binReader;
            this.ReadVersion();
            this.ReadFlags();
            this.ReadDownloadIds();
        }

        private void ReadVersion()
        {
            byte major = _binReader.ReadByte();
            byte minor = _binReader.ReadByte();

            // The major byte goes high and the minor byte low, so major 3 and minor 5 give 0x0305,
            // which is 773.
            _version = major << 8;
            _version |= minor;
        }

        private void ReadFlags()
        {
            _flags = _binReader.ReadByte();
        }

        private void ReadDownloadIds()
        {
            // If the stream ends early, ReadBytes returns fewer than 16 bytes and the Guid
            // constructor throws.
            _codeId = new Guid(_binReader.ReadBytes(16));
            _dataId = new Guid(_binReader.ReadBytes(16));
        }

        public bool MotorolaByteOrder { get { return (_flags & 0x01) != 0; } }
        public bool CreatedHaltingOnBreakpoint { get { return (_flags & 0x02) != 0; } }
        public Guid CodeId { get { return _codeId; } }
        public Guid DataId { get { return _dataId; } }
    }
}
