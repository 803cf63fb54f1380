namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Provides the error information for hash checking
    /// </summary>
    public interface IHashCheckError
    {
        /// <summary>
        /// Identifies the item whose hash check failed.
        /// </summary>
        ulong ItemId { get;  }
        string Message { get; }
    }
}
