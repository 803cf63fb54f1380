// Stand-in of the host (IDE core) type IMultipleDownloadContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>The state of one run of the multiple-download dialog. (Members are added as callers need them.)</summary>
    public interface IMultipleDownloadContext
    {
    }
}
