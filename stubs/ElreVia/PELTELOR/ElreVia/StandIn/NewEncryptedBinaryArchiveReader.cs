// Stand-in of the host (IDE core) type NewEncryptedBinaryArchiveReader: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's newer encrypted binary archive reader (created by its type guid). The stand-in uses the format of its plain binary archive: the
    /// library manager encrypts a compiled library's language model around the archive itself.
    /// </summary>
    [TypeGuid("{970a32a2-504f-4ace-adf0-9b92985b7cf7}")]
    public class NewEncryptedBinaryArchiveReader : BinaryArchiveReader, IArchiveReader2
    {
    }
}
