namespace PelreLin.FenlaRex.Core.DDF
{
    /// <summary>
    /// Provides the factory utilities to create DDF reader instance.
    /// </summary>
    class DDFReaderFactory
    {
        /// <summary>
        /// Creates DDF reader instance.
        /// </summary>
        public static IDDFReader CreateDDFReader()
        {
            // Always returns a new DeltaDDFReader.
            return new DeltaDDFReader();
        }
    }
}
