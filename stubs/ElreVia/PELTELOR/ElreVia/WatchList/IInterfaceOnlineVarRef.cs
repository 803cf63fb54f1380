// Stand-in of the host (IDE core) type IInterfaceOnlineVarRef: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>Monitors an interface variable and reports the instance it refers to.</summary>
    public interface IInterfaceOnlineVarRef
    {
        void Initialize(IInterfaceMonitoringHelper helper, IVarRef interfaceVarRef, Guid applicationGuid);

        /// <summary>Raised when the instance the interface refers to is known.</summary>
        event OnlineVarRefEventHandler ReferencedInstanceAvailable;

        void SuspendMonitoring();

        void ResumeMonitoring();

        void Release();
    }
}
