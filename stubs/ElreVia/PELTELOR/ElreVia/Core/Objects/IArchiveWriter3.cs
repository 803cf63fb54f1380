// Stand-in of the host (IDE core) type IArchiveWriter3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An archive writer, face 3. (Members are added as parts need them.)</summary>
    public interface IArchiveWriter3 : IArchiveWriter2
    {
    }
}
