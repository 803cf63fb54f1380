/*
 * Reports whether online mode is active and looks up an online application by its GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Core.Interface
{
    public interface IOnlineMonitor
    {
        bool IsOnlineMode();
        IOnlineApplication GetApplication(Guid onlineApplicationGuid);
    }
}
