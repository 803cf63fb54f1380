// Stand-in of the host (IDE core) type BinaryArchiveReader: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's binary archive reader (created by its type guid): reads what the binary archive writer
    /// wrote; each object is created by its type guid through the component manager.
    /// </summary>
    [TypeGuid("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
    public class BinaryArchiveReader : IArchiveReader
    {
        Stream _stream;

        public void Initialize(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _stream = stream;
        }

        public IArchivable Load()
        {
            if (_stream == null)
                throw new InvalidOperationException("The reader has not been initialized yet.");
            int nCodePage = new BinaryReader(_stream).ReadInt32();
            BinaryReader reader = new BinaryReader(_stream, Encoding.GetEncoding(nCodePage));
            return (IArchivable)BinaryArchive.ReadValue(reader);
        }
    }
}
