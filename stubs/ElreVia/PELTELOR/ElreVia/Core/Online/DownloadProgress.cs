// Stand-in of the host (IDE core) type DownloadProgress: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum DownloadProgress
    {
        InProgressInit,
        InProgressDownload,
        InProgressFinish,
        // A block of the file was sent (053 counts the progress by it).
        BufferSent,
        // Names 119 uses (added for this build): no step yet, the file opened, a block downloaded, the file closed.
        None = 100,
        Open = InProgressInit,
        Download = InProgressDownload,
        Close = InProgressFinish
    }
}
