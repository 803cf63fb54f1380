// Stand-in of the host (IDE core) type UploadProgress: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum UploadProgress
    {
        InProgressInit,
        InProgressUpload,
        InProgressFinish,
        // Names 119 uses (added for this build): no step yet, the file opened, a block uploaded, the file closed.
        None = 100,
        Open = InProgressInit,
        Upload = InProgressUpload,
        Close = InProgressFinish
    }
}
