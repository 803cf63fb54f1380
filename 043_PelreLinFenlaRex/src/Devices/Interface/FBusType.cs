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
        UserDefined_5 = 0x00008000
    }
}
