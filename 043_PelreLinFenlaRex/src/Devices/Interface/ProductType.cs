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
        MIO = 4096
    }
    #endregion
}
