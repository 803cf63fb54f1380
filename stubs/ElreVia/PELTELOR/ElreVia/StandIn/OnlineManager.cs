// Stand-in of the host (IDE core) type OnlineManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The online layer of the stand-in host: one online device per device object; no controller is reachable.</summary>
    [TypeGuid("{8D2F4A61-5C3B-4E97-A1D0-7B6E9C2F3A85}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
    public class OnlineManager : IOnlineManager
    {
        readonly Dictionary<Guid, OnlineDevice> _devices = new Dictionary<Guid, OnlineDevice>();

        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            lock (_devices)
            {
                OnlineDevice device;
                if (!_devices.TryGetValue(deviceObjectGuid, out device))
                {
                    device = new OnlineDevice(deviceObjectGuid);
                    _devices.Add(deviceObjectGuid, device);
                }
                return device;
            }
        }
    }
}
