/*
 * Declares one call that takes an online device, a host path, a path on the device and an
 * overwrite flag, and returns a bool.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FwPkg.Update.Contract
{
    public interface IFileDownloadService
    {
        bool DownloadDirectoriesRecursively(IOnlineDevice3 onlineDevice, string stPathHost, string stPathRts, bool overwrite);
    }
}
