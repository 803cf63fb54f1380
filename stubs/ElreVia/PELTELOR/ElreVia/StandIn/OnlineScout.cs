// Stand-in of the host (IDE core) type OnlineScout: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineCommands;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The online scout of the stand-in host. No controller is reachable, so it starts no online operation and
    /// raises <see cref="OperationDetected"/> only when told of one (<see cref="OnOperationDetected"/>).
    /// </summary>
    [TypeGuid("{3C9E51B2-7A40-4D8E-9F16-2B8D4E6A0C71}")]
    public class OnlineScout : IOnlineScout
    {
        public event EventHandler<OnlineEventArgs2> OperationDetected;

        /// <summary>Tells the subscribers of an online operation on the object.</summary>
        public void OnOperationDetected(Guid objectGuid, OnlineEventCause cause, object data)
        {
            OperationDetected?.Invoke(this, new OnlineEventArgs2(objectGuid, cause, data));
        }
    }
}
