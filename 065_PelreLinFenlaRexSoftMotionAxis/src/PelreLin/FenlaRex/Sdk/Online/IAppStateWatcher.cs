/*
 * Declares a watcher that reports the guid of its application.
 */
using System;

namespace PelreLin.FenlaRex.Sdk.Online
{
    public interface IAppStateWatcher
    {
        Guid GetAppGuid();
    }
}
