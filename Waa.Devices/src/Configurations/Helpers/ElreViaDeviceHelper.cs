// Missing vendor code (Waa.Devices.Configurations.Helpers), written for this build from its callers (166's
// project-constraints verifier); not the vendor's own file. Compiled into 166_Hadron.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace Waa.Devices.Configurations.Helpers
{
    /// <summary>Devices of a project by role or category.</summary>
    public static class ElreViaDeviceHelper
    {
        /// <summary>The project's (primary) CPU; null when it has none.</summary>
        public static IDeviceObject GetCpuDevice(int projectHandle) =>
            Evsatro.Devices.Configurations.Helpers.RedundancyHelper.GetPrimaryCpuDeviceObject(projectHandle);

        /// <summary>The devices of the project whose description lists the category, in project order.</summary>
        public static IEnumerable<IDeviceObject> GetDevicesByCategory(int projectHandle, int category)
        {
            var result = new List<IDeviceObject>();
            foreach (var guid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                var device = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid)?.Object as IDeviceObject;
                if (device?.DeviceInfo?.Categories?.Contains(category) == true)
                    result.Add(device);
            }

            return result;
        }
    }
}
