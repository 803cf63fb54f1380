// Stand-in of the host (IDE core) type IOnlineDevice12: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device that takes requests from other threads than the main one.</summary>
    public interface IOnlineDevice12 : IOnlineDevice3
    {
        IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId);
    }
}
