// Stand-in of the host (IDE core) type IFileUpload2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IFileUpload2 : IFileUpload
    {
        void GetProgress(IAsyncResult asyncResult, out UploadProgress progress, out long lCompleted, out long lTotal);

        void CancelUpload(IAsyncResult asyncResult);
    }
}
