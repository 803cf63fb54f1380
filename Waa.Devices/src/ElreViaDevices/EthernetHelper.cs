// Missing vendor code (Waa.Devices.ElreViaDevices), written for this build from its callers (166's project-constraints
// verifier); not the vendor's own file. Compiled into 166_Hadron.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace Waa.Devices.ElreViaDevices
{
    public static class EthernetHelper
    {
        /// <summary>The Ethernet interfaces of a device: its child devices with a connector of an Ethernet interface name.</summary>
        public static IEnumerable<IDeviceObject> EthernetConnectors(IDeviceObject device)
        {
            var result = new List<IDeviceObject>();
            foreach (var guid in device.MetaObject.SubObjectGuids ?? new Guid[0])
            {
                var child = SystemInstances.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid)?.Object as IDeviceObject;
                if (child?.Connectors != null && child.Connectors.OfType<IConnector>()
                        .Any(c => c.Interface != null && c.Interface.IndexOf("Ethernet", StringComparison.OrdinalIgnoreCase) >= 0))
                    result.Add(child);
            }

            return result;
        }
    }
}
