using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// An initial channel writes a single default value once; it has no read side.
    /// </summary>
    public interface IModbusChannelInitItem
    {
        /// <summary>
        /// the parameter id
        /// </summary>
        UInt32 InitParamID { get; set; }

        /// <summary>
        /// the line id (or the number of channel)
        /// </summary>
        Int32 Line { get; set; }

        /// <summary>
        /// the function code
        /// </summary>
        FCAccessType AccessType { get; }

        /// <summary>
        /// The write offset. If it is WriteSingleCoil, the WriteOffset is the coil address. If it is WriteSingleRegister, the WriteOffset is the holding register address.
        /// </summary>
        UInt32 WriteOffset { get; }

        /// <summary>
        /// The initial default value, it can be bit or number;
        /// </summary>
        int DefaultValue { get; }

        /// <summary>
        /// Length
        /// </summary>
        Int32 Length { get; }

        /// <summary>
        /// used by library
        /// </summary>
        String Comment { get; }
    }
}
