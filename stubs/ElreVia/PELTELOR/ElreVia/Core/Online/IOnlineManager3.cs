// Stand-in of the host (IDE core) type IOnlineManager3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online manager with login events, logged-in applications and gateways.</summary>
    public interface IOnlineManager3 : IOnlineManager
    {
        /// <summary>Raised after an application was logged in.</summary>
        event OnlineEventHandler AfterApplicationLogin;

        /// <summary>Raised after an application was logged out.</summary>
        event OnlineEventHandler AfterApplicationLogout;

        /// <summary>Raised when an application was downloaded (before its state is updated).</summary>
        event OnlineEventHandler AfterApplicationDownload;

        /// <summary>The applications now logged in (<paramref name="bIncludeDeviceApplications"/>: also those of devices).</summary>
        IOnlineApplication[] GetLoggedInApplications(bool bIncludeDeviceApplications);

        /// <summary>The gateway drivers the online layer offers.</summary>
        IGatewayDriver[] GetGatewayDrivers();

        /// <summary>The configured gateway with the guid; null when none.</summary>
        IGateway GetGateway(Guid gatewayGuid);

        /// <summary>The configured gateway of that name, or of that guid written as a string; null for none.</summary>
        IGateway GetGateway(string stGateway);

        /// <summary>Adds a gateway reached through the driver with the parameters; null when the driver is unknown.</summary>
        IGateway AddGateway(string stName, Guid driverGuid, IGatewayParams gatewayParams);

        /// <summary>Removes the configured gateway of that guid; an unknown guid throws.</summary>
        void RemoveGateway(Guid gatewayGuid);

        /// <summary>Removes the configured gateway of that name (or of that guid written as a string); an unknown one throws.</summary>
        void RemoveGateway(string stGateway);
    }
}
