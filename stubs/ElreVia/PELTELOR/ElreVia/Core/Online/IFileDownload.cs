// Stand-in of the host (IDE core) type IFileDownload: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A file written from a stream onto the controller.</summary>
    public interface IFileDownload
    {
        IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object asyncState);

        void EndDownload(IAsyncResult asyncResult);
    }
}
