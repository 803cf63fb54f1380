using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// Adds UI-side offsets and register types; ReadOffset and WriteOffset stay the stored device
    /// addresses.
    /// </summary>
    public interface IModbusChannelModel : IModbusChannelItem
    {
        #region Properties
        /// <summary>
        /// Only for UI display and verification
        /// </summary>
        UInt32 WriteOffsetForUI { get; }

        /// <summary>
        /// Only for UI display and verification
        /// </summary>
        UInt32 ReadOffsetForUI { get; }

        /// <summary>
        /// Register type for the read offset. For example: HD, SD, HR, IR
        /// </summary>
        RegisterType ReadRegisterType { get; }

        /// <summary>
        /// Register type for the write offset. For example: HD, SD, HR, IR
        /// </summary>
        RegisterType WriteRegisterType { get; }
        #endregion
    }
}
