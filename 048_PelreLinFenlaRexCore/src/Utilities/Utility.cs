/*
 * Static helpers for device and fieldbus queries. Fieldbus checks consult APEnvironment's fieldbus
 * helper and device repository, and an EtherCAT module connector overrides the node role. Device
 * lookups try the device manager by object guid, then fall back to a slave connection. Rack
 * positions pack a master index and a coupler index into one integer using blocks of
 * MAX_RACK_COUPLERS, and GetCouplerMasterIndex recovers the master part.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using System;
using System.Linq;
using System.Globalization;

namespace PelreLin.FenlaRex.Core.Utilities
{
    public static class Utility
    {
        /// <summary>
        /// Each master owns a block of 1000 positions. A coupler index of 999 gives (m+2)*1000,
        /// which GetCouplerMasterIndex decodes as m+1, so indexes must stay at or below 998.
        /// </summary>
        private const int MAX_RACK_COUPLERS = 1000;
        private const string ECAT_MODULE_INTERFACE_NAME = "Common.Ethercat.Module";

        private static IDeviceObjectHelper DeviceObjectHelper
        {
            get { return APEnvironment.DeviceObjectHelper; }
        }

        private static IDeviceTypeHelper DeviceTypeHelper
        {
            get { return APEnvironment.DeviceTypeHelper; }
        }

        public static bool IsController(IDevice device)
        {
            return device is IController;
        }

        /// <summary>
        /// A node with no parent is treated as a controller node; null gives false.
        /// </summary>
        public static bool IsControllerNode(IPSNode node)
        {
            if (node == null) return false;

            return node.ParentNode == null;
        }

        #region Fieldbus Helper

        public static bool GetSupportedFieldbusType(int fbTypeValue, out FBusType fbType)
        {
            // The raw integer is cast without checking it against defined enum values; the
            // fieldbus helper decides whether it is acceptable.
            fbType = (FBusType) fbTypeValue;
            if (APEnvironment.FieldbusHelper.IsSupportedFieldbusType(fbType))
            {
                // Masks down to the bits the repository supports, for example value 3 with support
                // 1 gives 1. It still returns true even if the mask leaves no bits set.
                fbType = (FBusType) (fbType & APEnvironment.DiaDeviceRepo.SupportedFieldbusType);
                return true;
            }

            return false;
        }

        public static bool IsSupportPortType(int portTypeValue, out PortType portType)
        {
            try
            {
                // Enum.TryParse on a numeric string succeeds even for undefined values, so the
                // comparison list below does the real filtering.
                if (!Enum.TryParse(portTypeValue.ToString(CultureInfo.InvariantCulture), out portType))
                {
                    return false;
                }

                return
                    PortType.PROFIBUS_DP_Master_DTM == portType ||
                    PortType.PROFIBUS_DP_Slave == portType ||
                    PortType.PROFIBUS_MPI_Master == portType ||
                    PortType.PROFIBUS_PA_Master == portType ||
                    PortType.PROFIBUS_FF_Master == portType ||
                    PortType.PROFIBUS_DP_Master == portType;
            }
            catch
            {
                // Any exception leaves portType set to DTM and reports the port as unsupported.
                portType = PortType.DTM;
                return false;
            }
        }

        private static bool GetFieldbusInfo(int type, IDeviceDescription deviceDesc, out FBusType fieldbusType, out FieldbusNodeRole nodeRole)
        {
            if (APEnvironment.FieldbusHelper.GetFieldbusInfo(type, out fieldbusType, out nodeRole))
            {
                if (fieldbusType == FBusType.EtherCAT)
                {
                    // An EtherCAT description with a child connector of the module interface keeps
                    // its fieldbus type but gets role Unknown, and the method still returns true.
                    if (DeviceTypeHelper.GetConnector(deviceDesc, ConnectorRole.Child, ECAT_MODULE_INTERFACE_NAME) != null)
                    {
                        nodeRole = FieldbusNodeRole.Unknown;
                    }
                }
                     
                return true;
            }

            return false;
        }

        public static bool TryGetFieldbusInfo(IDeviceDescription deviceDesc, out FBusType fieldbusType, out FieldbusNodeRole nodeRole)
        {
            if (deviceDesc == null)
            {
                throw new ArgumentNullException("deviceDesc");
            }

            fieldbusType = FBusType.UnKnown;
            nodeRole = FieldbusNodeRole.Unknown;

            // Categories are tried in order and the first recognised one wins; the identification
            // type is tried only after all categories fail.
            if (deviceDesc.DeviceInfo.Categories != null)
            {
                foreach (int type in deviceDesc.DeviceInfo.Categories)
                {
                    if (GetFieldbusInfo(type, deviceDesc, out fieldbusType, out nodeRole))
                    {
                        return true;
                    }
                }
            }

            if (GetFieldbusInfo(deviceDesc.DeviceIdentification.Type, deviceDesc, out fieldbusType, out nodeRole))
            {
                return true;
            }

            return false;
        }

        public static bool IsSupportedFieldbus(IDeviceDescription deviceDesc)
        {
            FBusType fieldbusType;
            FieldbusNodeRole nodeRole;
            return TryGetFieldbusInfo(deviceDesc, out fieldbusType, out nodeRole);
        }

        #endregion

        #region Slave Device Related

        /// <summary>
        /// Finds the device according to slave node guid.
        /// </summary>
        /// <param name="slaveGuid">The slave node guid.</param>
        /// <returns>the found device</returns>
        public static IDevice GetSlaveDevice(Guid slaveGuid)
        {
            // APEnvironment.DeviceMgr creates a manager on each read, so this method asks for one
            // twice.
            IConnection slaveConnection = APEnvironment.DeviceMgr.GetSlaveConnection(slaveGuid);

            if (slaveConnection == null)
            {
                return null;
            }

           return APEnvironment.DeviceMgr.FindDevice(slaveConnection.DeviceId);
        }

        public static IDevice GetDevice(Guid objectGuid)
        {
            IDevice device = APEnvironment.DeviceMgr.FindDevice(objectGuid);
            if (device == null)
            {
                // The object guid is retried as a slave node guid. A controller found that way
                // gives null; when no device is found, the result is null too, because
                // IsController(null) is false.
                device = GetSlaveDevice(objectGuid);
                if (IsController(device))
                {
                    return null;
                }
            }

            return device;
        }

        #endregion

        #region Coupler Related

        public static int GetRackPosition(IPSNode couplerNode)
        {
            if (couplerNode != null
                && couplerNode.ParentNode != null)
            {
                // The parent's Index serves as the master index; a missing node or parent gives 0.
                return GetRackPosition(couplerNode, couplerNode.ParentNode.Index);
            }

            return 0;
        }

        public static int GetRackPosition(IPSNode couplerNode, int masterIndex)
        {
            if (couplerNode != null)
            {
                // For example, master index 2 and coupler index 5 give (2+1)*1000+5+1 = 3006.
                return (masterIndex + 1) * MAX_RACK_COUPLERS + couplerNode.Index + 1;
            }

            return 0;
        }

        public static int GetCouplerMasterIndex(ICoupler coupler)
        {
            // Integer division undoes the encoding: 3006/1000-1 = 2. The coupler must not be null.
            return coupler.RackPosition / MAX_RACK_COUPLERS - 1;
        }

        #endregion
    }

}
