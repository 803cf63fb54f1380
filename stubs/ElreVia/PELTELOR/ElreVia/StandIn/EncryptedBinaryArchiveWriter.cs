// Stand-in of the host (IDE core) type EncryptedBinaryArchiveWriter: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's encrypted binary archive writer (created by its type guid). The stand-in uses the format of its plain binary archive: the
    /// library manager encrypts a compiled library's language model around the archive itself.
    /// </summary>
    [TypeGuid("{7489d2fe-d305-4953-8555-bd52fe2fecaa}")]
    public class EncryptedBinaryArchiveWriter : BinaryArchiveWriter, IArchiveWriter
    {
    }
}
