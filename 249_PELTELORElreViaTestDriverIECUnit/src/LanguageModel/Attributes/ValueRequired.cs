namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    /// <summary>
    /// Defines if a value is required for a pragma.
    /// </summary>
    internal enum ValueRequired
    {
        /// <summary>
        /// No.
        /// </summary>
        No,

        /// <summary>
        /// Yes.
        /// </summary>
        Yes,

        /// <summary>
        /// Optional.
        /// </summary>
        Optional,
    }
}
