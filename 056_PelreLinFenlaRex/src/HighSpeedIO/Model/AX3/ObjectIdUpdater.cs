/*
 * Writes a device instance GUID and an object id onto a device-based logical function in the
 * shared configuration. The dictionary overload first maps the device GUID back to a function
 * identifier, then finds the matching function in LogicalFunctionList and hands it to the direct
 * overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    internal class ObjectIdUpdater {
        readonly IHighSpeedIOConfig _hsioCfg;

        public ObjectIdUpdater(IHighSpeedIOConfig hsioCfg) {
            _hsioCfg = hsioCfg;
        }

        /// <summary>
        /// Requires the function to also be an ILogicalFunction, because the casts below read
        /// ChannelId and DeviceObjectInfo from it.
        /// </summary>
        public void Update(IDeviceBasedLogicalFunction logicalFunction, Guid deviceGuid, int? newObjectId) {
            if (logicalFunction == null)
                return;

            // A null id falls back to the channel id, so a function on channel 2 gets object id 2.
            newObjectId = newObjectId ?? (logicalFunction as ILogicalFunction).ChannelId;
            (logicalFunction as ILogicalFunction).DeviceObjectInfo.DeviceInstanceGuid = deviceGuid;
            logicalFunction?.SetObjectId(newObjectId.Value);
        }

        public void Update(Guid deviceGuid, int? newObjectId, IDictionary<string, Guid> affectedNodes) {
            IDeviceBasedLogicalFunction logicalFunction = GetLogicalFunction(deviceGuid, affectedNodes);
            Update(logicalFunction, deviceGuid, newObjectId);
        }

        private IDeviceBasedLogicalFunction GetLogicalFunction(Guid deviceGuid, IDictionary<string, Guid> affectedNodes) {
            if (affectedNodes == null)
                return null;
            // Takes the first key whose GUID matches, so if several identifiers map to the same
            // device, the one enumerated first wins.
            var functionIdentifier = affectedNodes.Where(node => node.Value == deviceGuid).Select(node => node.Key).FirstOrDefault();
            if (string.IsNullOrEmpty(functionIdentifier))
                return null;

            // Returns the first device-based function whose identifier matches exactly; the
            // comparison is case-sensitive and uses invariant culture. Without a match it returns
            // null, which makes Update do nothing.
            foreach (var func in _hsioCfg.LogicalFunctionList) {
                if (func is IDeviceBasedLogicalFunction) {
                    if (func.FunctionIdentifier.Equals(functionIdentifier, StringComparison.InvariantCulture)) {
                        return func as IDeviceBasedLogicalFunction;
                    }
                }
            }
            return null;
        }
    }
}
