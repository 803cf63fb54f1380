/*
 * Values 0x01 to 0x17 equal the standard Modbus function codes, so a cast yields the code
 * directly.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    [TypeGuid("{AFA7F649-A275-42B1-A1D7-F7BCAB8EDB3C}")]
    public enum FCAccessType
    {
        /// <summary>
        /// Unknown is zero, so an unset field of this type reads as Unknown.
        /// </summary>
        Unknown = 0x00,
        ReadCoils = 0x01,
        ReadDiscreteInputs = 0x02,
        ReadHoldingRegisters = 0x03,
        ReadInputRegisters = 0x04,
        WriteSingleCoil = 0x05,
        WriteSingleRegister = 0x06,
        WriteMultipleCoils = 0x0F,
        WriteMultipleRegisters = 0x10,
        ReadWriteMultipleRegisters = 0x17,
        /// <summary>
        /// The Customize values exceed 0xFF and do not fit a one-byte function code.
        /// </summary>
        CustomizeReadCoils = 0x4201,
        CustomizeReadRegisters = 0x4202,
        CustomizeWriteCoils = 0x4203,
        CustomizeWriteRegisters = 0x4204,
        CustomizeReadWriteRegisters = 0x420D
    }
}
