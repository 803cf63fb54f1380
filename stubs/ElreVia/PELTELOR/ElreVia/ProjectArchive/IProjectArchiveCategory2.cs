// Stand-in of the host (IDE core) type IProjectArchiveCategory2: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>A project archive category that also gets the device and library repository paths chosen for an extraction.</summary>
    public interface IProjectArchiveCategory2 : IProjectArchiveCategory
    {
        bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler);
    }
}
