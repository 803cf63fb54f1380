/*
 * Decides from device identifications whether a device is a target, bus, CPU or module for one set
 * definition. The constructor keeps the bus device id and turns the pairs' target and CPU ids into
 * hash sets for lookups, where duplicate ids collapse.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using CodeObject;
using NetExtensions;
using NextoSet;

namespace NextoVickie
{
    internal class VickieSetMatchCriteria : INextoSetMatchCriteria
    {
        public VickieSetMatchCriteria(string busDeviceId, IEnumerable<TargetCpuPair> targetCpuPairs)
        {
            Contracts.RequireArgNotNull(busDeviceId, "busDeviceId");

            if (!(targetCpuPairs is IList<TargetCpuPair>))
            {
                targetCpuPairs = targetCpuPairs?.ToArray();
            }

            this.busDeviceId = busDeviceId;
            plcDeviceIds = ((IList<TargetCpuPair>)targetCpuPairs).Select(p => p.TargetDeviceId).ToHashSet();
            cpuDeviceIds = ((IList<TargetCpuPair>)targetCpuPairs).Select(p => p.CpuDeviceId).ToHashSet();
        }

        /// <summary>
        /// Both checks must pass, so a PLC device whose id is not among the pairs' targets is
        /// rejected.
        /// </summary>
        public bool IsTargetDevice(IDeviceIdentification deviceIdentification)
            => deviceIdentification.IsPlcDevice() && plcDeviceIds.Contains(deviceIdentification.Id);

        public bool IsBusDevice(IDeviceIdentification deviceIdentification)
            => deviceIdentification.IsDevice(40064, busDeviceId);

        public bool IsCpuDevice(IDeviceIdentification deviceIdentification)
            => deviceIdentification.IsDevice(40065) && cpuDeviceIds.Contains(deviceIdentification.Id);

        /// <summary>
        /// A device matches if it has the type that IsCpuDevice checks, even when its id is not in
        /// the CPU set, or if the special module service recognises it.
        /// </summary>
        public bool IsModuleDevice(IDeviceIdentification deviceIdentification)
        {
            var isCue = deviceIdentification.IsDevice(40065);
            var isSpecialModule = AP.NextoSpecialModule.IsSpecialModule(deviceIdentification);
            return isCue || isSpecialModule;
        }

        private readonly HashSet<string> plcDeviceIds;
        private readonly HashSet<string> cpuDeviceIds;
        private readonly string busDeviceId;
    }
}
