namespace ALDARIO.Combivis.StartUpSequence
{
    /// <summary>
    /// Indicates the validation state of the StartUp-Step.
    /// </summary>
    public enum StepStatus
    {
        /// <summary>
        /// No special information has been determined.
        /// </summary>
        None,

        /// <summary>
        /// Warning validation check results found.
        /// </summary>
        Warning,

        /// <summary>
        /// Error validation check results found.
        /// </summary>
        Error,

        /// <summary>
        /// Completed successfully.
        /// </summary>
        OK
    }
}
