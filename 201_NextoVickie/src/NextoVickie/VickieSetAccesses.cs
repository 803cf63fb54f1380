/*
 * Walks a target's device tree to find its bus, CPU and module devices, letting the match criteria
 * from the constructor decide each step. GetCpuDevice searches only under the device that
 * GetBusDevice returns, and GetModuleDevices builds on GetCpuDevice, so every lookup starts from
 * the target's bus child.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeObject;
using NetExtensions;
using NextoSet;

namespace NextoVickie
{
    internal class VickieSetAccesses : INextoSetAccesses
    {
        public VickieSetAccesses(INextoSetMatchCriteria criteria)
        {
            Contracts.RequireArgNotNull(criteria, "criteria");
            this.criteria = criteria;
        }

        public IMetaObjectStub GetBusDevice(IMetaObjectStub targetStub)
            => targetStub.GetChild<IDeviceObject>(IsBusDevice);

        public IMetaObjectStub GetCpuDevice(IMetaObjectStub targetStub)
            => GetBusDevice(targetStub).GetChild<IDeviceObject>(IsCpuDevice);

        /// <summary>
        /// Yields the CPU first, then each child of the CPU that the criteria treat as a module,
        /// and yields nothing when no CPU is found.
        /// </summary>
        public IEnumerable<IMetaObjectStub> GetModuleDevices(IMetaObjectStub targetStub)
        {
            var cpuStub = GetCpuDevice(targetStub);

            if (cpuStub == null)
            {
                yield break;
            }

            yield return cpuStub;

            var modules = cpuStub.GetChildren<IDeviceObject>(IsModuleDevice);

            foreach (var module in modules)
            {
                yield return module;
            }
        }

        /// <summary>
        /// Each predicate reads the stub's device identification and leaves the decision to the
        /// criteria.
        /// </summary>
        private bool IsBusDevice(IMetaObjectStub stub)
        {
            var deviceIdentification = stub.GetDeviceIdentification();
            return criteria.IsBusDevice(deviceIdentification);
        }

        private bool IsCpuDevice(IMetaObjectStub stub)
        {
            var deviceIdentification = stub.GetDeviceIdentification();
            return criteria.IsCpuDevice(deviceIdentification);
        }

        private bool IsModuleDevice(IMetaObjectStub stub)
        {
            var deviceIdentification = stub.GetDeviceIdentification();
            return criteria.IsModuleDevice(deviceIdentification);
        }

        private readonly INextoSetMatchCriteria criteria;
    }
}
