using System;

using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Devices.Interface
{
    #region Enum
    /// <summary>
    /// Define device type, that tell device's classification.
    /// </summary>
    [TypeGuid("{7D8B6A70-BEDC-449D-BBF2-C91FF50F93E7}")]
    [Flags]
    public enum ProductType
    {
        /// <summary>
        /// Unknown and None are both 0 and cannot be told apart.
        /// </summary>
        Unknown = 0,
        None = 0,
        /// <summary>
        /// Each value is a single bit, so types combine; Plc | Slave is 513.
        /// </summary>
        Plc = 1,
        Asd = 2,
        Vfd = 4,
        RIO = 8,
        DIO = 16,
        AIO = 32,
        Tc = 64,
        PWR = 128,
        PIO = 256,
        Slave = 512,
        COMM_CARD = 1024,
        NIO = 2048,
        /// <summary>
        /// The next new flag must be 8192.
        /// </summary>
        MIO = 4096,
        // Added for 044 (its device property reader reads them from device descriptions by name; no caller implies a
        // value: this build numbers them, as further flags).
        Master_Module = 8192,
        Base_Driver = 16384,
        Digital_Signal_Module = 32768,
        Cam_Module = 65536,
        Network_Expansion_Module = 131072,
        Servo_Motor = 262144,
        VIRTUAL_AXIS = 524288,
        CNC = 1048576,
        Conversion_Module = 2097152,
        // Added for 048 (its device identification's product-to-category table names them: bus products and operator
        // panels; no caller implies a value: this build numbers them, as further flags).
        ASDs = 4194304,
        VJD_5000A = 8388608,
        TD = 16777216,
        AS = 33554432,
        DOP_INDUSTRIAL = 67108864,
        OP320 = 134217728,
        TDv = 268435456,
        // Product type 034's AX5 validator names (numbered by this build, next bit).
        SOFTMOTION_NEW = 536870912,
        // Product type 053's firmware update command names (a device linked to real hardware; numbered by this build, next bit).
        HardWare = 1073741824,
        // Product type 063's retain setting validators name (numbered by this build, the last bit).
        Dva = unchecked((int)0x80000000)
    }
    #endregion
}
