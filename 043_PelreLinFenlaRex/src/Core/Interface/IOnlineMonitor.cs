using System;
using _3S.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Lets callers check for online mode before asking for an online application by its guid.
    /// </summary>
    public interface IOnlineMonitor
    {
        bool IsOnlineMode();
        IOnlineApplication GetApplication(Guid onlineApplicationGuid);
    }
}
