// Stand-in of the host (IDE core) type IOnlineManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online layer: the online device of each device object.</summary>
    public interface IOnlineManager
    {
        IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid);

        /// <summary>The online state of the application, or null when it is not known to the online layer (never logged in).</summary>
        IOnlineApplication GetApplication(Guid applicationGuid);

        /// <summary>Starts monitoring the referenced variable.</summary>
        IOnlineVarRef CreateWatch(IVarRef varRef);

        /// <summary>
        /// The context is asked first for login credentials until the returned handle is disposed.
        /// </summary>
        IDisposable SetTemporaryLoginCredentialsContext(ITemporaryLoginCredentialsContext context);

        /// <summary>The configured gateways.</summary>
        IGateway[] GetGateways();

        /// <summary>The gateway driver of that guid; null for none.</summary>
        IGatewayDriver GetGatewayDriver(Guid driverGuid);

        /// <summary>Raised before a login to the application (the object guid); a handler may cancel.</summary>
        event OnlineCancelEventHandler BeforeApplicationLogin;

        /// <summary>An application is about to be logged out (035 subscribes through this interface).</summary>
        event OnlineCancelEventHandler BeforeApplicationLogout;

        /// <summary>An application was logged out (the older delegate; IOnlineManager3 names the event with OnlineEventHandler).</summary>
        event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        /// <summary>An application was logged in (the older delegate; IOnlineManager3 names the event with OnlineEventHandler).</summary>
        event AfterApplicationLoginEventHandler AfterApplicationLogin;

        /// <summary>A device was logged in (056's editors go online then).</summary>
        event AfterDeviceLoginEventHandler AfterDeviceLogin;

        /// <summary>A device was logged out (the older delegate; IOnlineManager13 names the event with OnlineEventHandler).</summary>
        event AfterDeviceLogoutEventHandler AfterDeviceLogout;
    }
}
