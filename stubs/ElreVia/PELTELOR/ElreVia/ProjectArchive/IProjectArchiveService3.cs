// Stand-in of the host (IDE core) type IProjectArchiveService3: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>Archive service that reads one item's content out of an archive.</summary>
    public interface IProjectArchiveService3 : IProjectArchiveService2
    {
        void GetArchiveItemContent(IProjectArchiveItem item, Stream archiveStream, out Stream dataStream);
    }
}
