/*
 * Holds the device associations parsed from JSON and answers queries over them: by trigger event,
 * by operation code, by device and controller, or by controller event. Each query builds a new
 * list and leaves the stored list unchanged. Devices and controllers are compared through
 * ConfigHelper.MatchDevice, or through a compatible-version check when a controller entry gives a
 * version range. GetData looks up list-valued JSON properties of the runtime type by their JSON
 * names, so subclasses can expose extra sections. The constants give parameter key names and
 * numeric ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
using PelreLin.FenlaRex.ControlLib.Utility;
using Newtonsoft.Json;
using IConfigData = PelreLin.FenlaRex.AXDeviceConfig.Itf.IConfigData;
using IDeviceAssociation = PelreLin.FenlaRex.AXDeviceConfig.Itf.IDeviceAssociation;
using IDeviceObjectInfo = PelreLin.FenlaRex.AXDeviceConfig.Itf.IDeviceObjectInfo;
using IModuleIdentification = PELTELOR.ElreVia.Core.Device.IModuleIdentification;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class DeviceConfigDataBase : IConfigData
    {
        /// <summary>
        /// Some keys are const and some static readonly. Only const values can appear in attribute
        /// arguments or switch case labels.
        /// </summary>
        public const string PARAM_MIN = "min";
        public const string PARAM_MAX = "max";
        public const string PARAM_DEFAULT = "default";
        public const string PARAM_INTERFACE = "interface";
        public static readonly string PARAM_NAME = "name";
        public const string PARAM_VERSION = "version";
        public static readonly string PARAM_TYPE = "type";
        public const string PARAM_ADAPTER = "adapter";
        public static readonly string PARAM_VALUE = "value";
        public static readonly string PARAM_ID = "id";
        public static readonly string PARAM_CONN_ID = "conn_id";
        public static readonly string PARAM_PATH = "path";
        public static readonly string PARAM_ACCESS = "access";
        public static readonly string PARAM_IS_ONLINE = "is_online";
        public const string PARAM_VALIDATE_ENABLE = "validate_enable";
        public const string HOST_PARAMETER_ID = "host_parameter_id";
        public const string HOST_PARAM_CONN_ID = "host_conn_id";
        public const string HOST_PARAM_CONN_INTERFACE = "host_conn_itf";
        public const string SECTION_NAME = "sectionname";
        public const string SETTING_NAME = "settingname";

        public const int STRING_NET_INTERFACE_NAME_ID = 10;
        public const int WSTRING_NET_INTERFACE_NAME_ID = 12;
        public const int ETHERNET_IP_ADDRESS_ID = 0;
        public const int ETHERNET_SUB_MASK_ID = 1;
        public const int ETHERNET_GATEWAY_ID = 2;
        public const int ETHERCATMASTER_TYPE = 64;
        public const int STRING_ECAT_INTERFACE_NAME_ID = 805457920;
        public const int WSTRING_ECAT_INTERFACE_NAME_ID = 805457921;
        public const int STRING_ECAT_REDUNDANCY_NAME_ID = 1073745929;
        public const int WSTRING_ECAT_REDUNDANCY_NAME_ID = 1073745930;

        /// <summary>
        /// Must be present in the JSON, because DeviceAssociationList and every query dereference
        /// it.
        /// </summary>
        [JsonProperty("associations")]
        private List<DeviceAssociation> _deviceAssociationList;

        public static DeviceConfigDataBase FromJson(string json)
        {
            return JsonConvert.DeserializeObject<DeviceConfigDataBase>(json);
        }

        public IEnumerable<IDeviceAssociation> DeviceAssociationList
        {
            get { return _deviceAssociationList.AsReadOnly(); }
        }

        public bool GetData(string name, out List<Dictionary<string, string>> data)
        {
            data = null;
            // GetType returns the runtime type, so properties declared in subclasses, such as
            // StationParams on DeviceConfigData, are found too.
            PropertyInfo[] propArray = this.GetType().GetProperties();
            for (int iPropIdx = 0; iPropIdx < propArray.Length; iPropIdx++)
            {
                // A property qualifies only if its first JsonProperty attribute carries the
                // requested name and its type is exactly List<Dictionary<string, string>>. For
                // example, GetData("station_params", out d) on DeviceConfigData returns true with
                // StationParams, even when that list is null.
                if (propArray[iPropIdx].GetCustomAttributes(typeof(JsonPropertyAttribute), false) is JsonPropertyAttribute[]
                        attr && attr.Length >= 1 && attr[0].PropertyName == name &&
                    propArray[iPropIdx].PropertyType == typeof(List<Dictionary<string, string>>))
                {
                    data = propArray[iPropIdx].GetValue(this) as List<Dictionary<string, string>>;
                    return true;
                }
            }

            // On false, data stays null. A plain DeviceConfigDataBase from FromJson has no
            // qualifying property, so it always returns false.
            return false;
        }

        public List<DeviceAssociation> GetAssociationList(TriggerEventType eventType)
        {
            var matchList = new List<DeviceAssociation>();
            foreach (var d in _deviceAssociationList)
            {
                // ANY selects every association. Any other event must appear in the association's
                // "events" list, and devices and controllers are not checked here.
                if (eventType == TriggerEventType.ANY || d.EventTypes.Contains(eventType))
                {
                    matchList.Add(d);
                    continue;
                }
            }

            return matchList;
        }

        public List<DeviceAssociation> GetAssociationList(IDeviceObject16 deviceObject, TriggerEventType eventType)
        {
            var matchList = new List<DeviceAssociation>();
            foreach (var d in _deviceAssociationList)
            {
                // BuildMatchList appends each match itself, so the result keeps the JSON order.
                BuildMatchList(d, deviceObject, eventType, matchList);
            }

            return matchList;
        }

        public List<DeviceAssociation> GetAssociationListByOP(string opCode)
        {
            var matchList = new List<DeviceAssociation>();
            foreach (var d in _deviceAssociationList)
            {
                // Op codes are compared case-sensitively. An association is listed once, however
                // many of its operations carry the code.
                if (d.TargetOperations.Any(op => op.OperationType.Equals(opCode, StringComparison.InvariantCulture)))
                {
                    matchList.Add(d);
                }
            }

            return matchList;
        }

        public List<DeviceAssociation> GetControllerAssociationList(IDeviceObject16 controllerDeviceObj, TriggerEventType eventType)
        {
            var matchList = new List<DeviceAssociation>();
            foreach (var d in _deviceAssociationList)
            {
                // Only the controllerEvents list is checked against the event; the association's
                // devices play no part here.
                if (!d.ControllerEventTypes.Contains(eventType)) continue;

                // No listed controllers means the association applies to any controller.
                if (!d.Controllers.Any())
                    matchList.Add(d);
                else if (d.Controllers.Any(controller =>
                            IsMatchDevice(controller, ((IDeviceObject5)controllerDeviceObj).DeviceIdentificationNoSimulation)))
                    matchList.Add(d);
            }

            return matchList;
        }

        /// <summary>
        /// Appends the association only when the device's PLC can be found, the event matches, the
        /// device matches and the controller matches. A failed check returns without adding
        /// anything.
        /// </summary>
        private void BuildMatchList(DeviceAssociation deviceAssociation, IDeviceObject5 deviceObject,
            TriggerEventType eventType, ICollection<DeviceAssociation> matchList)
        {
            // The PLC above the device is resolved first. Without one nothing is added, even for
            // associations that list no controllers.
            var controllerMetaObj =
                APEnvironment.DeviceObjectHelper.GetPlcDevice(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            if (controllerMetaObj == null)
            {
                return;
            }

            var controllerDeviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerMetaObj.ObjectGuid) as IDeviceObject5;
            // An association without an "events" key never matches, not even for ANY.
            if (deviceAssociation.EventTypes == null)
            {
                return;
            }
            if (eventType != TriggerEventType.ANY && !deviceAssociation.EventTypes.Contains(eventType))
            {
                return;
            }

            // An empty device list matches any device.
            if (!deviceAssociation.Devices.Any() || deviceAssociation.Devices.Any(dev =>
                ConfigHelper.MatchDevice(deviceObject.DeviceIdentificationNoSimulation, dev)))
            {
                // With no listed controllers, the controller object is never consulted.
                if (!deviceAssociation.Controllers.Any())
                {
                    matchList.Add(deviceAssociation);
                }
                else if (deviceAssociation.Controllers.Any(controller =>
                         IsMatchDevice(controller, controllerDeviceObj.DeviceIdentificationNoSimulation)))
                {
                    matchList.Add(deviceAssociation);
                }
            }
        }

        /// <summary>
        /// An empty version range falls back to plain device matching. Otherwise type, id and
        /// version go to Utility.IsMatchWithCompatibleVersion together with the range.
        /// </summary>
        internal bool IsMatchDevice(IDeviceObjectInfo controller, IDeviceIdentification deviceId)
        {
            if (string.IsNullOrEmpty(controller.CompatibleVersion))
            {
                return ConfigHelper.MatchDevice(deviceId, controller);
            }

           return Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version,
               controller.Type, controller.Id, controller.CompatibleVersion);
        }
    }
}
