// Stand-in of the host (IDE core) type IProjectArchiveService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>Creates project archives and lists and extracts their content.</summary>
    public interface IProjectArchiveService
    {
        DialogResult SelectArchiveContentsToSave(IWin32Window owner, int nProjectHandle, Guid persistenceGuid, out bool bIncludeProjectFile, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> additionalFiles, out string stComment, out string stArchiveFileName, out bool bSendMail);

        bool CreateArchiveFile(int nProjectHandle, bool bIncludeProjectFile, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, Stream archiveStream);

        void LoadArchiveFile(Stream archiveStream, out string stProjectName, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> additionalFiles, out string stComment);

        DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, out string stProjectFilePathToExtract, out IEnumerable<IProjectArchiveItem> itemsToExtract, out IDictionary<string, string> additionalFilesToExtract);

        bool ExtractArchiveFile(Stream archiveStream, string stProjectFilePath, IEnumerable<IProjectArchiveItem> items, IDictionary<string, string> additionalFiles, IExtractProjectArchiveNotifyHandler notifyHandler);
    }
}
