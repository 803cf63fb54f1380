namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Result of validating a context before running a command.
    /// </summary>
    internal enum ValidateResult
    {
        /// <summary>
        /// The context is successfully validated.
        /// </summary>
        succeed,

        /// <summary>
        /// The context is failed to validate.
        /// </summary>
        Error,

        /// <summary>
        /// There is an error happened but an user confirmed that it is not reason to stop validation.
        /// </summary>
        ErrorConfirmed
    }
}
