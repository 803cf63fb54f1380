using System;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Flags enum: each bus type is one bit, so a set of buses is combined with OR.
    /// </summary>
    [TypeGuidAttribute("{8715A469-65ED-4645-83B8-0F37C17077F6}")]
    [Flags]
    public enum FBusType
    {
        UnKnown = 0x00000000,
        CANopen = 0x00000001,
        Modbus = 0x00000002,
        ModbusTcp = 0x00000004,
        EtherCAT = 0x00000008,
        EtherNetIP = 0x00000010,
        AHProtocol = 0x00000020,
        DeviceNet = 0x00000040,
        ProfiBus = 0x00000080,
        Profinet = 0x00000100,
        DmcNet = 0x00000200,
        SensorNetwork = 0x00000400,
        /// <summary>
        /// LocalBus and BuiltInIO are aliases of UserDefined_1 (0x800) and UserDefined_2 (0x1000).
        /// </summary>
        LocalBus = UserDefined_1,
        BuiltInIO = UserDefined_2,
        UserDefined_1 = 0x00000800,
        UserDefined_2 = 0x00001000,
        UserDefined_3 = 0x00002000,
        UserDefined_4 = 0x00004000,
        UserDefined_5 = 0x00008000,
        // Added for 048 (its port factory and device manager name them; no caller implies a value: this build numbers
        // them, as further bits).
        LAN = 0x00010000,
        TCPUDP = 0x00040000,
        USB = 0x00080000,
        RS232 = 0x00100000,
        // Added for 044 (its device name helper names these Ethernet-based buses beside ModbusTcp and EtherNetIP; no
        // caller implies a value: this build numbers them, as further bits).
        UDPbus = 0x00200000,
        EAIbus = 0x00400000,
        DOEbus = 0x00800000,
        ECATIPbus = 0x01000000,
        // Added for 044 (its station-id synchronizer skips connections of these buses, and its system event watcher
        // syncs PowerLink slaves; no caller implies a value: this build numbers them, as further bits).
        INTERBUS = 0x02000000,
        VIRTUAL_FIELDBUS = 0x04000000,
        PowerLink = 0x08000000,
        /// <summary>
        /// Every bus that runs over Ethernet (has an IP address): the ones 048's port factory puts on an Ethernet
        /// port (EtherCAT among them); 048's device manager numbers their fieldbuses in one series.
        /// </summary>
        IPAddress = ModbusTcp | EtherNetIP | Profinet | EtherCAT | LAN | TCPUDP,
        // The adapter bus type 034's validators name (numbered by this build, next bit).
        Adapter = 0x10000000,
        // The master adapter of a controller's remote I/O bus, under which 046's validator counts the network I/O modules
        // (numbered by this build, next bit).
        Remote_Master = 0x20000000
    }
}
