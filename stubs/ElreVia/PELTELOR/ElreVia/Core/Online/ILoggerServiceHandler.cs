// Stand-in of the host (IDE core) type ILoggerServiceHandler: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Reads a device's log, asynchronously.</summary>
    public interface ILoggerServiceHandler
    {
        /// <summary>Starts reading up to nMaxEntries entries (0: all) newer than the time, of the logger named (empty: the default logger).</summary>
        IAsyncResult BeginGetLoggerEntries(AsyncCallback callback, object asyncState, int nMaxEntries, DateTime since, string stLoggerName);

        ILoggerEntries[] EndGetLoggerEntries(IAsyncResult asyncResult);

        /// <summary>Starts reading the names of the components of these ids.</summary>
        IAsyncResult BeginGetComponentName(AsyncCallback callback, object asyncState, uint[] componentIds);

        /// <summary>The component names by id (uint to string).</summary>
        Hashtable EndGetComponentName(IAsyncResult asyncResult);
    }
}
