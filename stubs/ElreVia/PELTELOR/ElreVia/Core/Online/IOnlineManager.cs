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

        /// <summary>Raised before a login to the application (the object guid); a handler may cancel.</summary>
        event OnlineCancelEventHandler BeforeApplicationLogin;
    }
}
