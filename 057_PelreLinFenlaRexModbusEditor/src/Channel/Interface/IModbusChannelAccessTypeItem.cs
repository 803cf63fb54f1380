using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// Pairs a function code with its display text for list controls.
    /// </summary>
    public interface IModbusChannelAccessTypeItem
    {
        /// <summary>
        /// FCAccessType enum, such as "09 (0x09)Read File Record"
        /// </summary>
        FCAccessType AccessType { get; }

        /// <summary>
        /// string for "09 (0x09)Read File Record"
        /// </summary>
        string Description { get; }
    }
}
