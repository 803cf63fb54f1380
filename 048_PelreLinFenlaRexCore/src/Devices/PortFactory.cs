/*
 * Creates ports, and picks a port type from the fieldbus when the caller passes PortType.Unknown.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
    [TypeGuid("{460BF4AD-3CB0-415D-B8B5-DA331B252371}")]
    public class PortFactory : IPortFactory2
    {
        public PortType GetDefaultPortType(FBusType busType)
        {
            // Matches single bus values only; any bus not listed, including a value with several
            // flags set, yields PortType.Unknown.
            switch (busType)
            {
                case FBusType.USB: return PortType.Usb;
                case FBusType.LAN:
                case FBusType.EtherNetIP:
                case FBusType.EtherCAT:
                case FBusType.TCPUDP:
                case FBusType.ModbusTcp:
                case FBusType.Profinet:
                    return PortType.Ethernet;
                case FBusType.CANopen: return PortType.Can;
                case FBusType.Modbus: return PortType.Rs485;
                default: return PortType.Unknown;
            }
        }

        public IPort Create(int id, PortType portType, FBusType fieldbusType, Guid portId)
        {
            // An explicit port type is kept as given. With Unknown, ModbusTcp becomes Ethernet and
            // CANopen becomes Can.
            if (portType == PortType.Unknown)
            {
                portType = GetDefaultPortType(fieldbusType);
            }

            return new Port(id, portType, fieldbusType, portId);
        }
    }
}
