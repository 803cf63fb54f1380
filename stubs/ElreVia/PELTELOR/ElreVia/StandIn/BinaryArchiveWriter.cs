// Stand-in of the host (IDE core) type BinaryArchiveWriter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's binary archive writer (created by its type guid). Writes an archivable object as its type
    /// guid and the values of its members marked [DefaultSerialization], by their names; values of other
    /// archivable objects nest. Values: null, bool, int, long, double, string, Guid, byte[], arrays of these
    /// and nested objects, dictionaries of these, enums (as their number).
    /// </summary>
    [TypeGuid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
    public class BinaryArchiveWriter : IArchiveWriter
    {
        Stream _stream;
        Encoding _encoding;
        bool _bCloseStream;

        public void Initialize(string stFileName, Encoding encoding)
        {
            Initialize(File.Create(stFileName), encoding);
            _bCloseStream = true;
        }

        public void Initialize(Stream stream, Encoding encoding)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _stream = stream;
            _encoding = encoding ?? Encoding.UTF8;
            _bCloseStream = false;
        }

        public void Save(IArchivable obj)
        {
            if (_stream == null)
                throw new InvalidOperationException("The writer has not been initialized yet.");
            BinaryWriter writer = new BinaryWriter(_stream, _encoding);
            writer.Write(_encoding.CodePage);
            BinaryArchive.WriteValue(writer, obj);
            writer.Flush();
            if (_bCloseStream)
                _stream.Close();
        }
    }
}
