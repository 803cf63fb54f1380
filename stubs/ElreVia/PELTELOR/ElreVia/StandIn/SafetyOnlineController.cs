// Stand-in of the host (IDE core) type SafetyOnlineController: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The online services of the safety controllers: the node name is written to the safety device online, so the
    /// device is connected first; the stand-in has no controller, so the connection is refused as the online layer
    /// refuses it (the safety device's service layout is not in the repository).
    /// </summary>
    [TypeGuid("{7b8d4b11-d0b6-4f27-94c8-06f56b439ab1}")]
    public class SafetyOnlineController : ISafetyOnlineController
    {
        public void RenameSafetyDevice(Guid deviceObjectGuid, bool bSilent)
        {
            SystemInstances.OnlineMgr.GetOnlineDevice(deviceObjectGuid).Connect();
            throw new NotSupportedException("The stand-in host cannot write the node name to a safety device.");
        }
    }
}
