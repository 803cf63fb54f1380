/*
 * Exposes a single query that returns an application Guid.
 */
using System;

namespace PelreLin.FenlaRex.Sdk.Online
{
    public interface IAppStateWatcher
    {
        Guid GetAppGuid();
    }
}
