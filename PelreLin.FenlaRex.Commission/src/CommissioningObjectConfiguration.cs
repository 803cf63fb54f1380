// Written for this build: one entry of the commissioning configuration: which controllers, devices and connectors have a
// commissioning object, the function block that object is, and its parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Commission
{
    internal class CommissioningObjectConfiguration
    {
        /// <summary>A device identification as the configuration names it (device type and id).</summary>
        internal class DeviceEntry
        {
            [JsonProperty("type")] public int Type { get; set; }
            [JsonProperty("id")] public string Id { get; set; }

            public bool Matches(IDeviceIdentification identification)
            {
                return identification != null && identification.Type == Type
                    && string.Equals(identification.Id, Id, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The controllers the entry is for; none listed: every controller.</summary>
        [JsonProperty("controllers")] public List<DeviceEntry> Controllers { get; set; } = new List<DeviceEntry>();

        /// <summary>The devices that get a commissioning object.</summary>
        [JsonProperty("devices")] public List<DeviceEntry> Devices { get; set; } = new List<DeviceEntry>();

        /// <summary>The connectors of the device whose editor shows the calibration page; none listed: every connector.</summary>
        [JsonProperty("connectors")] public List<int> Connectors { get; set; } = new List<int>();

        /// <summary>The connector the parameters are read from (-1: the device's own parameters).</summary>
        [JsonProperty("connectorId")] public int ConnectorId { get; set; } = -1;

        [JsonProperty("fbInfo")] public FunctionBlockInfo FbInfo { get; set; }

        [JsonProperty("parameters")] public List<CommissionParameter> Parameters { get; set; } = new List<CommissionParameter>();

        public bool IsSupportedController(IDeviceIdentification controllerId)
        {
            return Controllers == null || Controllers.Count == 0 || Controllers.Any(entry => entry.Matches(controllerId));
        }

        public bool IsSupportedObject(IMetaObjectStub mos)
        {
            if (mos == null || mos.ObjectType == null || !typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                return false;
            }
            var device = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid)?.Object as IDeviceObject;
            return device != null && Devices != null && Devices.Any(entry => entry.Matches(device.DeviceIdentification));
        }

        public bool IsSupportedObjectAndConnector(IMetaObjectStub mos, int connectorId)
        {
            return IsSupportedObject(mos) && (Connectors == null || Connectors.Count == 0 || Connectors.Contains(connectorId));
        }

        /// <summary>A copy of the parameters for one object (each object keeps its own values).</summary>
        public IList<ICommissionParameter> CloneParameters()
        {
            return (Parameters ?? new List<CommissionParameter>()).Select(p => (ICommissionParameter)p.Clone()).ToList();
        }
    }
}
