// Stand-in of the host (IDE core) type IProjectArchiveService4: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>Archive service whose extract dialog is told the archive file.</summary>
    public interface IProjectArchiveService4 : IProjectArchiveService3
    {
        DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string archiveFile, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, out string stProjectFilePathToExtract, out string stDeviceRepositoryPath, out string stLibraryRepositoryPath, out IEnumerable<IProjectArchiveItem> itemsToExtract, out IDictionary<string, string> additionalFilesToExtract);
    }
}
