// Written for this build: the missing half of the partial class ObjectHelperProvider (whether a device stands for an axis name).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AxisGroup
{
    public partial class ObjectHelperProvider
    {
        /// <summary>
        /// A device stands for the (normalised) variable name when the name is one of its function block instances (the
        /// default instance name "$(DeviceName)" is the device's name), or, without instances, when it is the device's name.
        /// Names compare case-insensitively. Objects that are no devices never match.
        /// </summary>
        private bool IsDeviceExist(IMetaObjectStub mos, string variableName)
        {
            if (mos == null || string.IsNullOrEmpty(variableName) || !HasObjType<IDeviceObject>(mos))
            {
                return false;
            }
            var instances = InstanceNames(ObtainTarget<IDeviceObject>(mos), mos.Name).ToList();
            if (instances.Count == 0)
            {
                return HasName(variableName, mos);
            }
            return instances.Any(name => name.Equals(variableName, StringComparison.InvariantCultureIgnoreCase));
        }

        private IEnumerable<string> InstanceNames(IDeviceObject device, string stDeviceName)
        {
            var drivers = new List<IDriverInfo>();
            if (device is IDeviceObject2 device2 && device2.DriverInfo != null)
                drivers.Add(device2.DriverInfo);
            if (device.Connectors != null)
                drivers.AddRange(device.Connectors.OfType<IConnector2>().Select(c => c.DriverInfo).Where(d => d != null));
            foreach (var driver in drivers)
            {
                if (driver.RequiredLibs == null)
                    continue;
                foreach (IRequiredLib lib in driver.RequiredLibs)
                {
                    if (lib?.FbInstances == null)
                        continue;
                    foreach (IFbInstance fb in lib.FbInstances)
                    {
                        var stVar = fb?.Instance?.Variable;
                        if (!string.IsNullOrEmpty(stVar))
                            yield return stVar.Replace(DEFAULT_IECOBJECT_NAME, stDeviceName);
                    }
                }
            }
        }
    }
}
