/*
 * Maps devices and raw device type codes to a fieldbus type and node role, and tests fieldbus flag
 * values against the repository's supported set. It also answers tree questions: whether a node is
 * a fieldbus master, an EtherCAT module-parent connector, or a node below a junction device before
 * an EtherCAT master is reached. Fieldbus types are handled as flags, so every test is a bitwise
 * AND that is nonzero when the values share a flag.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    [TypeGuid("{3A12159D-1DE7-4B70-AB8A-F6543090FB8B}")]
    internal class FieldbusHelper : IFieldbusHelper
    {
        /// <summary>
        /// Matches the master type 64 used by EtherCATDeviceHelper, and it stops the upward
        /// junction search.
        /// </summary>
        private const int ECAT_MASTER_TYPE = 64;
        private const int PORT_PARAMETER = 0x40110010;

        public bool GetFieldbusInfo(IDeviceObject deviceObject, out FBusType fieldbusType, out FieldbusNodeRole nodeRole)
        {
            // A device that is not an IDeviceObject5 gives false, with the default type and the
            // Adapter role.
            IDeviceObject5 device = deviceObject as IDeviceObject5;
            if (null == device)
            {
                fieldbusType = default(FBusType);
                nodeRole = FieldbusNodeRole.Adapter;
                return false;
            }

            // The repository is asked first, using the identification without simulation. If that
            // fails, the type comes from the first connection of the device linked to this slave,
            // and the role is set to Slave.
            if (!APEnvironment.DiaDeviceRepo.GetFieldbusInfo(device.DeviceIdentificationNoSimulation, out fieldbusType, out nodeRole))
            {
                // find from RTU. that the configuration did not be stored into the XML, but saved in E2P.
                Devices.Interface.IConnection conn = APEnvironment.DeviceMgr.GetSlaveConnection(deviceObject.MetaObject.ObjectGuid);
                // On the false returns in this branch, the out values are whatever the failed
                // repository call assigned.
                if (null == conn)
                {
                    return false;
                }
                Devices.Interface.IDevice rtuDevice = APEnvironment.DeviceMgr.FindDevice(conn.DeviceId);
                if (null == rtuDevice || !rtuDevice.Connections.Any())
                {
                    return false;
                }
                fieldbusType = rtuDevice.Connections.First().FieldbusType;
                nodeRole = FieldbusNodeRole.Slave;
            }
            return true;
        }

        public bool GetFieldbusInfo(int type, out FBusType fieldbusType, out FieldbusNodeRole nodeRole)
        {
            fieldbusType = default(FBusType);
            nodeRole = FieldbusNodeRole.Adapter;
            // Codes 18, 65, 91, 89 and 101 give the Slave role, while the other listed codes keep
            // Adapter. For example, 65 maps to an EtherCAT slave but still returns false when
            // EtherCAT is not in the supported set. Unlisted codes return false.
            switch (type)
            {
                case 18:
                    nodeRole = FieldbusNodeRole.Slave;
                    fieldbusType = FBusType.CANopen;
                    break;
                case 17:
                case 19:
                    fieldbusType = FBusType.CANopen;
                    break;
                case 65:
                    nodeRole = FieldbusNodeRole.Slave;
                    fieldbusType = FBusType.EtherCAT;
                    break;
                case 66:
                    fieldbusType = FBusType.EtherCAT;
                    break;
                case 91:
                    nodeRole = FieldbusNodeRole.Slave;
                    fieldbusType = FBusType.Modbus;
                    break;
                case 90:
                case 92:
                case 93:
                    fieldbusType = FBusType.Modbus;
                    break;
                case 89:
                    nodeRole = FieldbusNodeRole.Slave;
                    fieldbusType = FBusType.ModbusTcp;
                    break;
                case 88:
                    fieldbusType = FBusType.ModbusTcp;
                    break;
                case 101:
                    nodeRole = FieldbusNodeRole.Slave;
                    fieldbusType = FBusType.EtherNetIP;
                    break;
                case 102:
                    fieldbusType = FBusType.EtherNetIP;
                    break;
                default:
                    return false;
            }
            return IsSupportedFieldbusType(fieldbusType);
        }

        public bool IsSupportedFieldbusType(FBusType fbType)
        {
            // A combined value passes if any one of its flags is supported.
            return (fbType & APEnvironment.DiaDeviceRepo.SupportedFieldbusType) != 0;
        }

        public FBusType[] SplitFieldbusType(FBusType fieldbusType)
        {
            // Returns each enum member that shares a bit with the argument, in ascending value
            // order as Enum.GetValues gives them. A zero-valued member never matches.
            return Array.FindAll((FBusType[])Enum.GetValues(typeof(FBusType))
                   , type => (type & fieldbusType) != 0);
            
        }

        public bool SupportMultiMasters(FBusType fbType)
        {
            // Fieldbus which support multi-master
            return (fbType & (FBusType.ModbusTcp | FBusType.EtherNetIP)) != 0;
        }

		public bool IsHWSupportedFieldbusType(FBusType fbType)
		{
			return (fbType & FBusType.EtherCAT) != 0;
		}

		public bool IsMasterNode(IPSNode node)
        {
            if (node == null)
                return false;

            // Only nodes whose object type is a device object are looked up. A failed adapter
            // lookup or any role other than Master gives false.
            if (!typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
            {
                return false;
            }
            IDiaFieldbusAdapterProperty prop;
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(DeviceObjectHelper.Instance.GetDeviceId(node), false, out prop))
            {
                if (prop.NodeRole == FieldbusNodeRole.Master)
                    return true;
            }
            return false;
        }

        public bool IsEtherCATModuleParent(IPSNode node)
        {
            if (null == node)
            {
                return false;
            }
            if (!typeof(IExplicitConnector).IsAssignableFrom(node.ObjectType))
            {
                return false;
            }

            IExplicitConnector connector = node.GetObject(false) as IExplicitConnector;
            if (null == connector)
            {
                return false;
            }
            // Module type 67 marks the connector as an EtherCAT module parent.
            return connector.ModuleType == 67;
        }

        public bool IsJunctionDeviceChildNode(IPSNode node)
        {
            // Recurses upward and stops at the first rule that decides. A root node gives false,
            // and a parent with no device object gives true. A junction parent gives true, and a
            // parent of master type 64 gives false. The junction test comes first, so a master
            // that has a port connector counts as a junction.
            if (node.ParentNode == null)
            {
                return false;
            }
            IDeviceObject deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(node.ParentNode.ObjectGuid);
            if (null == deviceObject)
            {
                return true;
            }
            if (IsJunctionDevice(node.ParentNode))
            {
                return true;
            }
            if (deviceObject.DeviceIdentification.Type == ECAT_MASTER_TYPE)
            {
                return false;
            }
            return IsJunctionDeviceChildNode(node.ParentNode);
        }

        public bool IsJunctionConnectorNode(IPSNode node)
        {
            if (node.ParentNode == null)
            {
                return false;
            }
            // The node must have a parent and an explicit connector type before the junction
            // ancestry search runs.
            if (!typeof(IExplicitConnector).IsAssignableFrom(node.ObjectType))
            {
                return false;
            }
            if (IsJunctionDeviceChildNode(node))
            {
                return true;
            }
            return false;
        }

        private bool IsJunctionDevice(IPSNode psNode)
        {
            IDeviceObject devAux = APEnvironment.DeviceObjectHelper.GetDeviceObject(psNode);
            // A device counts as a junction when one of its parent-role connectors carries
            // PORT_PARAMETER. A null connector list yields false through the null-conditional.
            IConnector c = APEnvironment.DeviceObjectHelper.GetConnectors(devAux, ConnectorRole.Parent)
                ?.FirstOrDefault(v => v.HostParameterSet.GetParameter(PORT_PARAMETER) != null);
            return c != null;
        }
    }
}
