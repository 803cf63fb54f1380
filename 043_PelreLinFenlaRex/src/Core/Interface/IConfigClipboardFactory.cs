namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Factory for creating config clipboard
    /// </summary>
    public interface IConfigClipboardFactory
    {
        /// <summary>
        /// Create clipboard
        /// </summary>
        /// <returns></returns>
        IConfigClipboard Create();
    }
}
