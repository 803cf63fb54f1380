// Stand-in of the host (IDE core) type EncryptedBinaryArchiveReader: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's encrypted binary archive reader (created by its type guid). The stand-in uses the format of its plain binary archive: the
    /// library manager encrypts a compiled library's language model around the archive itself.
    /// </summary>
    [TypeGuid("{2ff55cf0-b016-4686-bc31-3e2cf74cfe71}")]
    public class EncryptedBinaryArchiveReader : BinaryArchiveReader, IArchiveReader2
    {
    }
}
