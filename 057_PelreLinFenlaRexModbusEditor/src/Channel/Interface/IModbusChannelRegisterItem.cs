using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// Pairs a register type with its display text for list controls.
    /// </summary>
    public interface IModbusChannelRegisterItem
    {
        /// <summary>
        /// RegisterType enum, such as "HR 40001:WORD"
        /// </summary>
        RegisterType RegisterType { get; }

        /// <summary>
        /// string of "HR 40001:WORD"
        /// </summary>
        string Description { get; }
    }
}
