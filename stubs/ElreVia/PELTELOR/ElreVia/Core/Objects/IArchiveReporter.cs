// Stand-in of the host (IDE core) type IArchiveReporter: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Collects what goes wrong while an archive is read or written. (Members are added as parts need them.)</summary>
    public interface IArchiveReporter
    {
    }
}
