using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// The ForUI offsets are register-relative; ReadRemoteOffset and WriteRemoteOffset stay the
    /// device addresses.
    /// </summary>
    public interface IModbusExchangeModel : IModbusExchangeItem
    {
        #region Properties
        /// <summary>
        /// only for UI display and verification
        /// </summary>
        UInt32 ReadOffsetForUI { get; }

        /// <summary>
        /// Register type for the read offset. For example: HD, SD, HR, IR
        /// </summary>
        RegisterType ReadRegisterType { get; }

        /// <summary>
        /// only for UI display and verification
        /// </summary>
        UInt32 WriteOffsetForUI { get; }

        /// <summary>
        /// Register type for the write offset. For example: HD, SD, HR, IR
        /// </summary>
        RegisterType WriteRegisterType { get; }
        #endregion
    }
}
