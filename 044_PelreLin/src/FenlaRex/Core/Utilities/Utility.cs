// Written for this build (the family's missing code): 044's static device utility (PelreLin.FenlaRex.Core.Utilities.Utility),
// with the members 044's callers use; internal, since 048 holds a public class of this name for its own callers.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    internal static class Utility
    {
        /// <summary>
        /// The visible name of the parameter that holds how many EtherCAT redundancy lines a controller uses
        /// (this build's own name: the controller's description is not in the repository).
        /// </summary>
        internal const string ETHERCAT_REDUNDANCY_PARAMETER = "EtherCATRedundancy";

        /// <summary>Whether the device of the topology is a controller.</summary>
        public static bool IsController(IDevice device)
        {
            return device is IController;
        }

        /// <summary>Whether the node is a controller's node: the root of the project tree (as 048's topology sees it).</summary>
        public static bool IsControllerNode(IPSNode node)
        {
            return node != null && node.ParentNode == null;
        }

        /// <summary>The name the device shows (empty for no device).</summary>
        public static string GetDeviceName(IDevice device)
        {
            return device == null ? string.Empty : device.DisplayName ?? string.Empty;
        }

        /// <summary>
        /// How many adapters of the fieldbus type the device can hold: the number of its ports of that type in the
        /// device repository; -1 (no limit) for no device or a device the repository does not describe.
        /// </summary>
        public static int GetMaxNumFieldbus(IDeviceObject deviceObj, FBusType fieldbusType)
        {
            var deviceObj5 = deviceObj as IDeviceObject5;
            if (deviceObj5 == null
                || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceObj5.DeviceIdentificationNoSimulation, out IDiaDeviceProperty property)
                || property.PortList == null)
            {
                return -1;
            }
            return property.PortList.Count(port => (port.Fieldbus & fieldbusType) != 0);
        }

        /// <summary>
        /// How many EtherCAT redundancy lines the device uses (each takes an EtherCAT master port): the value of its
        /// parameter <see cref="ETHERCAT_REDUNDANCY_PARAMETER"/>; 0 for no device or no such (numeric) parameter.
        /// </summary>
        public static int GetEthercatRedundancyNum(IDeviceObject deviceObj)
        {
            if (deviceObj == null || deviceObj.DeviceParameterSet == null)
            {
                return 0;
            }
            foreach (IParameter parameter in deviceObj.DeviceParameterSet)
            {
                if (parameter.VisibleName == ETHERCAT_REDUNDANCY_PARAMETER && int.TryParse(parameter.Value, out int num))
                {
                    return num < 0 ? 0 : num;
                }
            }
            return 0;
        }

        /// <summary>The compatible id of a device id (every revision of an EtherCAT device shares one); see 042's Utility.</summary>
        public static bool GetCompatibleId(string id, string version, bool bAnyId, out string compatibleId)
        {
            return PelreLin.FenlaRex.ControlLib.Utility.Utility.GetCompatibleId(id, version, bAnyId, out compatibleId);
        }

        /// <summary>
        /// Whether two EtherCAT ids name one device (same vendor and product code, same suffix) at any revision and
        /// version; ids too short to hold a revision are never the same device.
        /// </summary>
        public static bool IsSameECATDeviceWithDifferentId(string srcId, Version srcVersion, string destId, Version destVersion)
        {
            if (!IsEtherCATId(srcId) || !IsEtherCATId(destId))
            {
                return false;
            }
            return new EtherCATId(srcId, srcVersion) == new EtherCATId(destId, destVersion);
        }

        /// <summary>Whether the device (id, version) is an older version or revision of the same EtherCAT device as (otherId, otherVersion).</summary>
        public static bool IsLowVersionECATDevice(string id, Version version, string otherId, Version otherVersion)
        {
            if (!IsEtherCATId(id) || !IsEtherCATId(otherId))
            {
                return false;
            }
            return new EtherCATId(id, version) < new EtherCATId(otherId, otherVersion);
        }

        /// <summary>The fieldbus and node role of a device description (by its device type, see IFieldbusHelper).</summary>
        public static bool GetFieldbusInfo(IDeviceDescription deviceDesc, out FBusType fieldbusType, out FieldbusNodeRole nodeRole)
        {
            fieldbusType = default(FBusType);
            nodeRole = FieldbusNodeRole.Adapter;
            if (deviceDesc == null || deviceDesc.DeviceIdentification == null)
            {
                return false;
            }
            return APEnvironment.FieldbusHelper.GetFieldbusInfo(deviceDesc.DeviceIdentification.Type, out fieldbusType, out nodeRole);
        }

        /// <summary>Whether the device description is a device of a fieldbus that the family supports.</summary>
        public static bool IsSupportedFieldbus(this IDeviceDescription deviceDesc)
        {
            return GetFieldbusInfo(deviceDesc, out FBusType fieldbusType, out FieldbusNodeRole nodeRole);
        }

        /// <summary>An EtherCAT id holds the vendor and product code and an 8-digit revision (20 characters at least).</summary>
        private static bool IsEtherCATId(string id)
        {
            return id != null && id.Length >= 20;
        }

        /// <summary>
        /// The product line's device (topology entry) of the device object with the guid, from the DIA device manager;
        /// null when there is none (used by the device converter).
        /// </summary>
        public static IDevice GetDevice(Guid objectGuid)
        {
            IDiaDeviceMgrFactory factory = APEnvironment.DeviceMgrFactory;
            IDiaDeviceManager3 deviceMgr = factory == null ? null : factory.Create() as IDiaDeviceManager3;
            return deviceMgr == null ? null : deviceMgr.FindDevice(objectGuid);
        }

        /// <summary>
        /// Whether the text is an IPv4 address in dotted form ("192.168.1.5"): four numbers 0..255 (used by
        /// the station-id synchronizer).
        /// </summary>
        public static bool IsValidIp(string ipAddress)
        {
            if (string.IsNullOrWhiteSpace(ipAddress))
            {
                return false;
            }
            string[] parts = ipAddress.Trim().Split('.');
            return parts.Length == 4 && parts.All(p => p.Length > 0 && p.Length <= 3 && p.All(char.IsDigit) && int.Parse(p) <= 255);
        }

        /// <summary>The user option that holds the device repository's "display all versions" box (this build's own key).</summary>
        internal const string DEVREPO_OPTION_SUB_KEY = "DeviceRepository";
        internal const string DEVREPO_DISPLAY_ALL_OPTION = "DisplayAllVersions";

        /// <summary>
        /// Whether the device repository's "display all versions" box is checked, so that older device versions are
        /// offered too (used by the device catalogues). The box's state is kept as a user option; unset
        /// means unchecked.
        /// </summary>
        public static bool IsDevRepoControlDisplayAllCheckBoxChecked()
        {
            PELTELOR.ElreVia.Core.Options.IOptionKey key = APEnvironment.OptionStorage
                .GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.User).CreateSubKey(DEVREPO_OPTION_SUB_KEY);
            return key.HasValue(DEVREPO_DISPLAY_ALL_OPTION, typeof(bool)) && (bool)key[DEVREPO_DISPLAY_ALL_OPTION];
        }
    }
}
