// Stand-in of the host (IDE core) type ServerUsage: a plain replacement so the parts compile and run; not the real host.

namespace ELREVIA.Security.SecurityManager
{
    /// <summary>What a secure server is used for.</summary>
    public enum ServerUsage
    {
        DownloadLibraries,
        CheckDownloadLibraries
    }
}
