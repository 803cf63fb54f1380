namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Publisher to manipulate all registered editor subscriber 
    /// </summary>
    public interface IEditorPublisher
    {
        /// <summary>
        /// Register
        /// </summary>
        /// <param name="subscriber">subscriber</param>        
        /// <returns>true if success</returns>
        bool Register(IBaseEditorSubscriber subscriber);

        /// <summary>
        /// Unregister
        /// </summary>
        /// <param name="subscriber">subscriber</param>
        /// <returns>true if success</returns>
        bool Unregister(IBaseEditorSubscriber subscriber);
    }

    /// <summary>
    /// Publisher factory
    /// </summary>
    public interface IEditorPublisherFactory
    {
        /// <summary>
        /// Create one pubisher
        /// </summary>
        /// <returns></returns>
        IEditorPublisher Create();
    }
}
