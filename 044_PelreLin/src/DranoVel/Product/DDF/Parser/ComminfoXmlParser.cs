/*
 * Declares the enums for communication settings: working mode, how an IP address is assigned, the
 * physical interface type with display text in Description attributes, and the Modbus framing
 * type.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    using System.ComponentModel;

    public enum WorkingMode
    {
        Master,
        Slave,
        RtuSlave,

        /// <summary>
        /// Set apart at 99, so Master, Slave and RtuSlave keep the values 0 to 2.
        /// </summary>
        Unknown = 99
    }

    /// <summary>
    /// Address show style in HMI
    /// </summary>
    public enum IPMode
    {
        StaticIP,
        Bootp,
        Dhcp
    }

    #region COMMUNICATION-INFORMATION XML element

    public enum InterfaceType
    {
        /// <summary>
        /// Unknown carries an empty description.
        /// </summary>
        [Description("")]
        Unknown,
        [Description("RS232")]
        Rs232,
        [Description("RS422")]
        Rs422,
        [Description("RS485")]
        Rs485,
        [Description("Ethernet")]
        Ethernet,
        [Description("EtherCAT")]
        EtherCAT,
        [Description("CAN")]
        Can,
        [Description("EIA485")]
        Eia485,
        [Description("USB")]
        Usb
    }

    public enum ModbusType
    {
        None,
        Ascii,
        Rtu
    }
    #endregion
}
