// Stand-in of the host (IDE core) type ISafetyOnlineController: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>Online services of the safety controllers.</summary>
    public interface ISafetyOnlineController
    {
        /// <summary>Gives the safety device (online) the node name of its device object.</summary>
        void RenameSafetyDevice(Guid deviceObjectGuid, bool bSilent);
    }
}
