// Stand-in of the host (IDE core) type KindOfDownloadCommand: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>What made an application download happen.</summary>
    public enum KindOfDownloadCommand
    {
        /// <summary>The login (with download of the changed application).</summary>
        Login,

        /// <summary>The download command.</summary>
        Download,

        /// <summary>Only the download information was updated.</summary>
        Info
    }
}
