// Stand-in of the host (IDE core) type DeviceController: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The run-time state of the devices' modules as the controllers report it. No controller is reachable, so a state is
    /// known only when a controller reached through an attached online device (e.g. a simulated one a test sets up)
    /// reports it with <see cref="ReportModuleStatus"/>.
    /// </summary>
    [TypeGuid("{6C1F3B2A-8D47-4E95-A0B3-5E2D7F9C1A64}")]
    public class DeviceController : IDeviceController3
    {
        readonly Dictionary<Tuple<int, Guid, int>, ModuleStatus> _status = new Dictionary<Tuple<int, Guid, int>, ModuleStatus>();
        readonly Dictionary<Tuple<int, Guid>, IModuleRuntimeInfo[]> _runtimeInfo = new Dictionary<Tuple<int, Guid>, IModuleRuntimeInfo[]>();

        /// <summary>The run-time state of the device's modules as its controller last reported it (<see cref="ReportDeviceInfo"/>); none before.</summary>
        public IModuleRuntimeInfo[] GetDeviceInfo(int nProjectHandle, Guid objectGuid)
        {
            lock (_runtimeInfo)
            {
                IModuleRuntimeInfo[] infos;
                return _runtimeInfo.TryGetValue(Tuple.Create(nProjectHandle, objectGuid), out infos) ? (IModuleRuntimeInfo[])infos.Clone() : new IModuleRuntimeInfo[0];
            }
        }

        /// <summary>The controller reports the run-time state of the device's modules (one entry per connector).</summary>
        public void ReportDeviceInfo(int nProjectHandle, Guid objectGuid, params IModuleRuntimeInfo[] infos)
        {
            lock (_runtimeInfo)
                _runtimeInfo[Tuple.Create(nProjectHandle, objectGuid)] = infos ?? new IModuleRuntimeInfo[0];
        }

        public bool GetModuleStatus(int nProjectHandle, Guid objectGuid, int nConnectorId, out ModuleStatus status)
        {
            lock (_status)
                return _status.TryGetValue(Tuple.Create(nProjectHandle, objectGuid, nConnectorId), out status);
        }

        /// <summary>The controller reports the status of the device's module on that connector.</summary>
        public void ReportModuleStatus(int nProjectHandle, Guid objectGuid, int nConnectorId, ModuleStatus status)
        {
            lock (_status)
                _status[Tuple.Create(nProjectHandle, objectGuid, nConnectorId)] = status;
        }

        /// <summary>The stand-in raises no status events (the reports above are read on request).</summary>
        public event ModuleStatusEventHandler ModuleStatusChanged { add { } remove { } }
    }
}
