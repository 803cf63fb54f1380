// Stand-in of the host (IDE core) type NewBinaryArchiveReader: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's newer binary archive reader (created by its type guid), the reader of what the newer binary archive
    /// writer (<see cref="NewBinaryArchiveWriter"/>) wrote. That writer uses the format of the plain binary archive, so
    /// this reader reads it as the plain reader does.
    /// </summary>
    [TypeGuid("{786c81e3-e4af-43b8-a8e3-c458229c1e85}")]
    public class NewBinaryArchiveReader : BinaryArchiveReader
    {
    }
}
