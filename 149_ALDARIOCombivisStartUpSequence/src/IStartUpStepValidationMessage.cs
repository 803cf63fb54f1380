namespace ALDARIO.Combivis.StartUpSequence
{
    /// <summary>
    /// Interface representing a parameter validation error or warning message to display in the StartUp-Sequence-Frame.
    /// </summary>
    public interface IStartUpStepValidationMessage
    {
        /// <summary>
        /// Provides the type of this message.
        /// </summary>
        MessageType MessageType { get; }

        /// <summary>
        /// Provides the message itself.
        /// </summary>
        string Message { get; }
    }
}
