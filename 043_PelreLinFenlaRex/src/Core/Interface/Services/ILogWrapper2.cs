namespace PelreLin.FenlaRex.Core.Interface.Services
{
    /// <summary>
    /// Interface to let user wrap a object to implement property change auto log function
    /// </summary>
    public interface ILogWrapper2
    {
        /// <summary>
        /// Returns an object whose property changes are logged automatically.
        /// </summary>
        T GetAutoLoggerEnabledObject<T>(T t) where T : class;
    }
}
