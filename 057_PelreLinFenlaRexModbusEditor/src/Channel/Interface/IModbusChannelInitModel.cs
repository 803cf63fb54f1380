using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// Adds the register view of WriteOffset for editing; this is not what gets stored.
    /// </summary>
    public interface IModbusChannelInitModel : IModbusChannelInitItem
    {
        #region Properties
        /// <summary>
        /// Only for UI display and verification
        /// </summary>
        UInt32 WriteOffsetForUI { get; }

        /// <summary>
        /// Register type for the write offset. For example: HD, SD, HR, IR
        /// </summary>
        RegisterType WriteRegisterType { get; }
        #endregion
    }
}
