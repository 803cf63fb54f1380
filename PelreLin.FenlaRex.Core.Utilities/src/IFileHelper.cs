// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Moves files to and from a controller's runtime and splits runtime paths.</summary>
    public interface IFileHelper
    {
        bool DownloadFileToRT(IOnlineDevice3 onlineDevice, string dtFilePath, string rtFilePath, IProgressCallback2 progressCallback, bool disableAbort = false, bool fromUIThread = true);
        bool UploadFileFromRT(IOnlineDevice22 onlineDevice, string dtFilePath, string rtFilePath, IProgressCallback2 progressCallback, bool disableAbort = false, bool fromUIThread = true);
        bool IsRuntimeDirOrFileExists(IOnlineDevice22 onlineDevice, string filePath, IProgressCallback2 progressCallback, bool disableAbort = false, bool fromUIThread = true);
        string GetFileName(string path);
        string GetDirectoryName(string path);
        string GetSystemPath(string key);
    }
}
