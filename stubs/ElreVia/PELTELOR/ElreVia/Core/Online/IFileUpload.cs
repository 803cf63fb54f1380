// Stand-in of the host (IDE core) type IFileUpload: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A file read from the controller into a stream.</summary>
    public interface IFileUpload
    {
        IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object asyncState);

        void EndUpload(IAsyncResult asyncResult);
    }
}
