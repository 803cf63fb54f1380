namespace ALDARIO.Combivis.StartUpSequence
{
    /// <summary>
    /// Severity of a validation message shown in the start-up sequence frame.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Represents an error-message.
        /// </summary>
        Error,

        /// <summary>
        /// Represents a warning-message.
        /// </summary>
        Warning,

        /// <summary>
        /// Represents an non-critical information.
        /// </summary>
        Information
    }
}
