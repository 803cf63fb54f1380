using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// Holds one address range of a remote device for a given register type, e.g. the range that
    /// starts at 0x2000.
    /// </summary>
    public struct OffsetLimitation
    {
        /// <summary>
        /// Device address, for example: 0x2000
        /// </summary>
        public UInt32 DevSectAdr { get; set; }
        /// <summary>
        /// Device starting address, for example: 0x2000 -> 0
        /// </summary>
        public UInt32 DevBegIndex { get; set; }
        /// <summary>
        /// Device maximum amount (based on device address)
        /// </summary>
        public UInt32 DevMaxAmt { get; set; }
    }
}
