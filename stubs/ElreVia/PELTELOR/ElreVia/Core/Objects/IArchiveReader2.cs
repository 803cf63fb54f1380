// Stand-in of the host (IDE core) type IArchiveReader2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An archive reader, face 2. (Members are added as parts need them.)</summary>
    public interface IArchiveReader2 : IArchiveReader
    {
    }
}
