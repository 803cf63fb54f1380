/*
 * Declares one operation: getting the Guid of the watched application.
 */
using System;

namespace PelreLin.FenlaRex.Sdk.Online
{
    public interface IAppStateWatcher
    {
        Guid GetAppGuid();
    }
}
