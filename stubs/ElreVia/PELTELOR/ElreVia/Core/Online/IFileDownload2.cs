// Stand-in of the host (IDE core) type IFileDownload2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IFileDownload2 : IFileDownload
    {
        void GetProgress(IAsyncResult asyncResult, out DownloadProgress progress, out long lCompleted, out long lTotal);

        void CancelDownload(IAsyncResult asyncResult);
    }
}
