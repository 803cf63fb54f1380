namespace PelreLin.FenlaRex.EvvoLia.Itf
{
    /// <summary>
    /// Delta ToolBox Data
    /// </summary>
    public static class DeltaToolBoxData
    {
        /// <summary>
        /// DeltaToolBoxData format
        /// </summary>
        public static readonly string DeltaToolBoxDataFormat = "DeltaToolBoxData";
    }
}
