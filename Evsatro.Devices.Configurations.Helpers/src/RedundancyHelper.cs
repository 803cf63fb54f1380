// Missing family code (Evsatro.Devices.Configurations.Helpers), written for this build: the CPUs of a redundant pair, as 166 calls it.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using Evsatro.Utilities;
using CodeBase.Enuns;

namespace Evsatro.Devices.Configurations.Helpers
{
    /// <summary>
    /// The CPUs of a project: the devices with a CPU connector ("Nexto.HX3040"), in project order. The first is the
    /// primary CPU; a second one is the secondary CPU of a redundant pair.
    /// </summary>
    public static class RedundancyHelper
    {
        public const string CpuConnectorInterface = "Nexto.HX3040";

        public static IList<IDeviceObject> GetCpuDeviceObjects(int projectHandle)
        {
            var cpus = new List<IDeviceObject>();
            foreach (var guid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                var device = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid)?.Object as IDeviceObject;
                if (device?.Connectors.GetConnector(CpuConnectorInterface) != null)
                    cpus.Add(device);
            }

            return cpus;
        }

        /// <summary>
        /// How the project is redundant: not at all when no CPU is of a redundant kind (its device id ends in "R", e.g.
        /// "074B HX3040R"); a pair when there is a second CPU; else a single redundant CPU.
        /// </summary>
        public static RedundancyInfoEnum GetRedundancyInfo(int projectHandle)
        {
            var cpus = GetCpuDeviceObjects(projectHandle);
            if (!cpus.Any(c => (c.DeviceIdentification?.Id ?? string.Empty).EndsWith("R", System.StringComparison.Ordinal)))
                return RedundancyInfoEnum.NotRedundantProject;
            return cpus.Count >= 2 ? RedundancyInfoEnum.RedundantPair : RedundancyInfoEnum.RedundantSingle;
        }

        /// <summary>The primary CPU; null when the project has none.</summary>
        public static IDeviceObject GetPrimaryCpuDeviceObject(int projectHandle) => GetCpuDeviceObjects(projectHandle).FirstOrDefault();

        /// <summary>The secondary CPU; null when the project has fewer than two.</summary>
        public static IDeviceObject GetSecondaryCpuDeviceObject(int projectHandle) => GetCpuDeviceObjects(projectHandle).Skip(1).FirstOrDefault();
    }
}
