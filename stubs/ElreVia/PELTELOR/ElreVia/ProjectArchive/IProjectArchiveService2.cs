// Stand-in of the host (IDE core) type IProjectArchiveService2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>Archive service with the device and library repository paths of an extraction.</summary>
    public interface IProjectArchiveService2 : IProjectArchiveService
    {
        DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, out string stProjectFilePathToExtract, out string stDeviceRepositoryPath, out string stLibraryRepositoryPath, out IEnumerable<IProjectArchiveItem> itemsToExtract, out IDictionary<string, string> additionalFilesToExtract);

        bool ExtractArchiveFile(Stream archiveStream, string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, IEnumerable<IProjectArchiveItem> items, IDictionary<string, string> additionalFiles, IExtractProjectArchiveNotifyHandler notifyHandler);
    }
}
