// Stand-in of the host (IDE core) type IPersistentGVLService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>Tells how the persistent variables of an application are kept.</summary>
    public interface IPersistentGVLService
    {
        /// <summary>Whether the application (by its object guid) keeps its persistent variables in the new mode.</summary>
        bool IsNewMode(Guid applicationObjectGuid);

        /// <summary>Whether the host has the newer generator of persistent variable lists (then the older address workers step aside).</summary>
        bool CanSupportNewMode();

        /// <summary>Clears the memory addresses of the application's persistent variables; false when the service did not clear them.</summary>
        bool ClearAllAddress(Guid applicationObjectGuid);

        /// <summary>Tells the service the retain mode of the controller (true: R/M memory).</summary>
        void UpdatePersistentMode(int projectHandle, Guid deviceObjectGuid, bool memoryMode);
    }
}
