namespace PelreLin.FenlaRex.Core.Interface.Services
{
    /// <summary>
    /// Factory for ILogWrapper.
    /// </summary>
    public interface ILogWrapperFactory
    {
        /// <summary>
        /// Create a unique ILogWrapper.
        /// </summary>
        /// <returns></returns>
        ILogWrapper Create();
    }
}
