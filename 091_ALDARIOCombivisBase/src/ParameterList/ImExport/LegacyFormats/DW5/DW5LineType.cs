namespace ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.DW5
{
    /// <summary>
    /// Classification of one line in a DW5 file.
    /// </summary>
    public enum DW5LineType
    {
        /// <summary>
        /// No line stored
        /// </summary>
        None,

        /// <summary>
        /// Global comment line (starting with ';')
        /// </summary>
        GlobalComment,

        /// <summary>
        /// Parameter entry line
        /// </summary>
        ParameterEntry,

        /// <summary>
        /// Blank line with no content
        /// </summary>
        BlankLine,

        /// <summary>
        /// Pause User input line
        /// </summary>
        PauseUserInput,

        /// <summary>
        /// Identification of inverter software
        /// </summary>
        InverterSoftwareId,

        /// <summary>
        /// Identification of operator software
        /// </summary>
        OperatorSoftwareId,

        /// <summary>
        /// Column format line without a starting ';'
        /// </summary>
        ColumnFormat,

        /// <summary>
        /// Operatorlist identifier line
        /// </summary>
        OperatorListIdentifier,

        /// <summary>
        /// Line is invalid
        /// </summary>
        Invalid
    }
}
