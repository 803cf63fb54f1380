// Missing vendor code (Waa.Devices), written for this build from its callers (166's project-constraints verifier); not the
// vendor's own file. Compiled into 166_Hadron.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Waa.Devices.DeviceData;
using Waa.Devices.DeviceData.DevicesBase;
using Waa.Devices.DeviceData.Modules;

namespace Waa.Devices
{
    /// <summary>
    /// The device configuration of one top device (a controller) of a project, read from the device tree: the devices
    /// below it, its racks (devices of the rack category, numbered in tree order) and the modules in the racks' slots.
    /// </summary>
    public class Configuration
    {
        private readonly Dictionary<Guid, DeviceDataBase> devices = new Dictionary<Guid, DeviceDataBase>();
        private readonly List<RackDataBase> racks = new List<RackDataBase>();

        private Configuration(int projectHandle, IDeviceObject topDevice)
        {
            ProjectHandle = projectHandle;
            Add(topDevice, null);
        }

        public int ProjectHandle { get; }

        /// <summary>The configurations of the project: one per device that has no device above it.</summary>
        public static IList<Configuration> GetAvailableConfigurations(int projectHandle)
        {
            var result = new List<Configuration>();
            foreach (var guid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                var mo = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid);
                if (mo?.Object is IDeviceObject device && !HasDeviceAbove(projectHandle, mo))
                    result.Add(new Configuration(projectHandle, device));
            }

            return result;
        }

        /// <summary>The configuration's data of the device object; null when no configuration holds it.</summary>
        public static DeviceDataBase FindDevice(IMetaObject metaObject)
        {
            if (metaObject == null)
                return null;
            return GetAvailableConfigurations(metaObject.ProjectHandle)
                .Select(c => c.GetDevice(metaObject.ObjectGuid)).FirstOrDefault(d => d != null);
        }

        public IList<RackDataBase> GetRacks() => racks.AsReadOnly();

        public DeviceDataBase GetDevice(Guid deviceGuid)
        {
            DeviceDataBase device;
            return devices.TryGetValue(deviceGuid, out device) ? device : null;
        }

        public IEnumerable<DeviceDataBase> GetDevicesByType(Type type) => devices.Values.Where(type.IsInstanceOfType);

        private void Add(IDeviceObject device, RackDataBase rack)
        {
            DeviceDataBase data;
            var id = device.DeviceIdentification?.Id ?? string.Empty;
            if (device.DeviceInfo?.Categories?.Contains(DeviceCategories.RackCategoryId) == true)
            {
                var newRack = new RackDataBase(this, device, racks.Count);
                racks.Add(newRack);
                data = newRack;
            }
            else if (rack != null && id.Contains("NX4000"))
                data = new NX4000Data(this, device, rack);
            else if (rack != null && id.Contains("HX8320"))
                data = new HX8320Data(this, device, rack);
            else if (rack != null)
                data = new ModuleDataBase(this, device, rack);
            else
                data = new DeviceDataBase(this, device);
            devices[data.DeviceGuid] = data;

            foreach (var guid in device.MetaObject.SubObjectGuids ?? new Guid[0])
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, guid)?.Object is IDeviceObject child)
                    Add(child, data as RackDataBase);
            }
        }

        private static bool HasDeviceAbove(int projectHandle, IMetaObject metaObject)
        {
            for (var parent = metaObject.ParentObjectGuid; parent != Guid.Empty;)
            {
                var mo = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, parent);
                if (mo == null)
                    return false;
                if (mo.Object is IDeviceObject)
                    return true;
                parent = mo.ParentObjectGuid;
            }

            return false;
        }
    }
}
