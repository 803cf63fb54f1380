/*
 * Names the two online download servers, each linked to a resource key for its displayed name.
 */
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FwPkg.Update
{
    enum OnlineDownloadServerType
    {
        [LocalizedDescriptionAttribute("ONLINE_DOWNLOAD_SERVER_CHINA", typeof(Resources))]
        CHINA = 0,
        [LocalizedDescriptionAttribute("ONLINE_DOWNLOAD_SERVER_GLOBAL", typeof(Resources))]
        GLOBAL = 1,
    }
}
