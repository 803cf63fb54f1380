// Stand-in of the host (IDE core) type ILoggerServiceHandler2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Reads a device's log from a position given in timestamp ticks.</summary>
    public interface ILoggerServiceHandler2 : ILoggerServiceHandler
    {
        IAsyncResult BeginGetLoggerEntries(AsyncCallback callback, object asyncState, int nMaxEntries, ulong ulSinceTick, string stLoggerName);
    }
}
