/*
 * Enumerates industrial protocols. Each member's Description attribute holds its display spelling,
 * such as "MODBUS TCP" for ModbusTcp, which differs from the member name and can be read through
 * reflection.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public enum IAProtocolType
    {
        [Description("MODBUS")]
        Modbus,
        [Description("MODBUS TCP")]
        ModbusTcp,
        [Description("EtherNet/IP")]
        EtherNetIP,
        [Description("EtherCAT")]
        EtherCat,
        [Description("CANopen")]
        CanOpen,
        [Description("DeviceNet")]
        DeviceNet,
        [Description("EIA485")]
        Eia485,
        [Description("PROFIBUS")]
        Profibus,
        [Description("HCT")]
        Hct,
        [Description("HCTL")]
        Hctl,
    }
}
