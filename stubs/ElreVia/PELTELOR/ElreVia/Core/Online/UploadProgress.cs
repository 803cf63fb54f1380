// Stand-in of the host (IDE core) type UploadProgress: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum UploadProgress
    {
        InProgressInit,
        InProgressUpload,
        InProgressFinish
    }
}
