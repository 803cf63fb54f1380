// Stand-in of the host (IDE core) type IProjectArchiveService5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>Archive service that writes a compact archive of one controller (other objects removed from a copy of the project).</summary>
    public interface IProjectArchiveService5 : IProjectArchiveService4
    {
        bool CreateCompactPlcArchiveFile(int nProjectHandle, Guid guidPlcToArchive, List<Guid> objectsToRemove, bool bIncludeProjectFile, IEnumerable<IProjectArchiveItem> items, string stComment, Stream archiveStream);
    }
}
