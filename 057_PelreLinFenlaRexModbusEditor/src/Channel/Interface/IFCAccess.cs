namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// Classifies function codes so callers do not have to test enum values themselves.
    /// </summary>
    public interface IFCAccess
    {
        /// <summary>
        /// Check that it is a read action
        /// </summary>
        /// <returns>True if it is reading, false if it is not</returns>
        bool CheckReadAccess(FCAccessType accessType);

        /// <summary>
        /// Check that it is a write action
        /// </summary>
        /// <returns>True if it is writing, false if it is not</returns>
        bool CheckWriteAccess(FCAccessType accessType);

        /// <summary>
        /// Check that it is a time trigger
        /// </summary>
        /// <returns>True for time trigger, false for not time trigger</returns>
        bool CheckTimeAccess(TriggerType triggerType);

        /// <summary>
        /// Check if it is writing to Coil or Register
        /// </summary>
        /// <remarks>
        /// True for writing the coil function code, false for the register function code
        /// </remarks>
        /// <returns>True for writing the coil function code, false for the register function code</returns>
        bool CheckWriteLengthAccess(FCAccessType accessType);

        /// <summary>
        /// True when the function code reads or writes bits (coils or discrete inputs), as opposed
        /// to registers.
        /// </summary>
        bool CheckReadOrWriteBitAccess(FCAccessType accessType);

        /// <summary>
        /// Check if it is the writing coil of access type
        /// </summary>
        /// <returns>True for writing coil function code, false for non-writing coil function code</returns>
        bool CheckWriteCoil(FCAccessType accessType);

        /// <summary>
        /// Check if it is the writing register of access type
        /// </summary>
        /// <returns>True for writing register function code, false for non-writing register function code</returns>
        bool CheckWriteRegister(FCAccessType accessType);

        /// <summary>
        /// Get the full name of access type
        /// </summary>
        string GetAccessTypeText(FCAccessType accessType, bool includeFuncCode);
    }
}
