/*
 * Compatibility table that Json.NET fills through private fields, holding supported controllers,
 * master devices and slave devices. IsSupportController checks the root controller of a device
 * against the controller list. FindMasterDevice returns the first master entry whose ids, module
 * id and version range fit a device identification. FindSlaveDevice looks up a slave by vendor id
 * and product code. A missing section never makes a lookup throw: no controllers means every
 * controller is accepted, and missing device lists behave as empty.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.ControlLib.Utility;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class MatchingInfo
    {
        /// <summary>
        /// Optional in the JSON; when absent, the field and Controllers both stay null.
        /// </summary>
        [JsonProperty(PropertyName = "controllers" , Required = Required.Default)]
        private List<DeviceObjectInfo> _controllers;

        public IEnumerable<DeviceObjectInfo> Controllers => _controllers?.AsReadOnly();

        [JsonProperty("devices")]
        private List<MasterDevice> _masterDevices;

        public IEnumerable<MasterDevice> MasterDevices {
			get {
				// Unlike Controllers, a missing device list yields a new empty list rather than
				// null.
				if (_masterDevices == null) {
					return new List<MasterDevice>();
				}
				return _masterDevices.AsReadOnly();
			}
		}

		public bool IsSupportController(IDeviceObject deviceObject)
		{
            // An absent or empty controller list accepts every controller.
            if ( Controllers == null || !Controllers.Any() ) 
				return true;

            // The check uses the root controller of the given object, not the object itself; a
            // root that is not an IDeviceObject5 is rejected.
            if ( !( APEnvironment.PSHelper.GetRootController(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle) is IDeviceObject5 realRootController ) )
                return false;

            foreach ( DeviceObjectInfo deviceInfo in Controllers ) {
                if ( APEnvironment.DeviceTypeHelper.IsSameDevice(realRootController, deviceInfo.Type, deviceInfo.Id) ) {
                    // A blank version range accepts any version of a matching controller.
                    // Otherwise the root's non-simulation version must fit the range, and if it
                    // does not, the loop moves on to later entries.
                    if ( string.IsNullOrWhiteSpace( deviceInfo.CompatibleVersion) ){
                        return true;
                    }
                    if ( new CompatibleVersionFilter(deviceInfo.CompatibleVersion).Match(realRootController.DeviceIdentificationNoSimulation.Version) ) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Module identifications match only entries that have a ModuleId, and plain
        /// identifications only entries without one. Entries of the other kind are skipped, and the
        /// first match in list order wins.
        /// </summary>
        public bool FindMasterDevice(IDeviceIdentification deviceId, out MasterDevice deviceInfo)
		{
			foreach (MasterDevice device in MasterDevices) {
				if (deviceId is IModuleIdentification moduleId && ! string.IsNullOrEmpty(device.ModuleId)) {
					if ( IsMatchedModule(deviceId, device, out deviceInfo)) {
						return true;
					}
				} else if (string.IsNullOrEmpty(device.ModuleId) && !(deviceId is IModuleIdentification) ) {
					if ( IsMatchedDevice(deviceId, device, out deviceInfo) ) {
						return true;
					}
				}
			}
			// deviceInfo is null whenever false is returned.
			deviceInfo = null;
			return false;
		}
		 
		private bool IsMatchedModule(IDeviceIdentification deviceId, MasterDevice dev, out MasterDevice deviceInfo) {
            string moduleId = ( deviceId as IModuleIdentification ).ModuleId;
            // An entry may list several ids; any one of them matching is enough.
            foreach ( string devId in dev.Ids ) {
                if ( ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, moduleId, deviceId.Version, dev.Type, devId, dev.ModuleId, dev.CompatibleVersion) ) {
                    deviceInfo = dev;
                    return true;
                }
            }
            deviceInfo = null;
            return false;
        }

        private bool IsMatchedDevice(IDeviceIdentification deviceId, MasterDevice dev, out MasterDevice deviceInfo) {
            foreach ( string devId in dev.Ids ) {
                // The same test as for modules, but without module ids on either side.
                if ( ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version,  dev.Type, devId, dev.CompatibleVersion )) {
                    deviceInfo = dev;
                    return true;
                }
            }
            deviceInfo = null;
            return false;
        }

        [JsonProperty("slavedevices")]
        private List<SlaveDevice> _slaveDevices;
        /// <summary>
        /// Like MasterDevices, a JSON file without "slavedevices" yields an empty sequence, so
        /// FindSlaveDevice finds nothing instead of throwing.
        /// </summary>
        public IEnumerable<SlaveDevice> SlaveDevices => _slaveDevices?.AsReadOnly() ?? Enumerable.Empty<SlaveDevice>();

        /// <summary>
        /// Vendor id and product code are compared ignoring case, so "0x1A" and "0x1a" match; the
        /// first matching entry is returned.
        /// </summary>
        public bool FindSlaveDevice(string vendorId, string productCode, out SlaveDevice deviceInfo)
        {
			foreach (SlaveDevice device in SlaveDevices) {
				if ( device.VendorId.Equals(vendorId, System.StringComparison.OrdinalIgnoreCase) && device.ProductCode.Equals(productCode, System.StringComparison.OrdinalIgnoreCase) ) {
					deviceInfo = device;
					return true;
				}
			}
			deviceInfo = null;
			return false;
        }
    }

    class DeviceObjectInfo {
        [JsonProperty("type")]
        public int Type { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "module_id", Required = Required.Default)]
        public string ModuleId { get; set; } = string.Empty;
        [JsonProperty(PropertyName = "ver_range", Required = Required.Default)]
        public string CompatibleVersion { get; set; } = string.Empty;
    }

	/// <summary>
	/// Json.NET fills these private setters through their JsonProperty attributes.
	/// </summary>
	class MasterDevice {
		[JsonProperty("subcategory")]
		public string Subcategory { get; private set; }
		[JsonProperty("type")]
		public int Type { get; private set; }
		[JsonProperty("ids")]
		public List<string> Ids { get; private set; }

        [JsonProperty(PropertyName = "module_id", Required = Required.Default)]
        public string ModuleId { get; private set; } = string.Empty;

        [JsonProperty(PropertyName = "ver_range", Required = Required.Default)]
        public string CompatibleVersion { get; private set; } = string.Empty;
    }

	class SlaveDevice {
		[ JsonProperty("vendorid")]
		public string VendorId { get; private set; }
		[ JsonProperty("productcode")]
		public string ProductCode { get; private set; }
		[ JsonProperty("basetype")]
		public string BaseType { get; private set; }
		[ JsonProperty("enablecompatibility")]
		public bool EnableCompatibility { get; private set; }
		[ JsonProperty("runtimefileformat")]
		public string RuntimeFileFormat { get; private set; }
        [ JsonProperty("minsupportversion")]
        public string MinSupportVersion { get; private set; } 
	}
}
