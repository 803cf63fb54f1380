namespace ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.WR5
{
    /// <summary>
    /// Classification of one line in a WR5 file.
    /// </summary>
    public enum WR5LineType
    {
        /// <summary>
        /// No line stored
        /// </summary>
        None,

        /// <summary>
        /// Line is a column width line
        /// </summary>
        ColumnWidth,

        /// <summary>
        /// Line is a global comment line
        /// </summary>
        GlobalComment,

        /// <summary>
        /// Line is a parameter entry
        /// </summary>
        ParameterEntry,

        /// <summary>
        /// Line is blank with no content
        /// </summary>
        BlankLine,

        /// <summary>
        /// Line is invalid
        /// </summary>
        Invalid
    }
}
