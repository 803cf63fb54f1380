using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// IEditorEventReplaceWatcher
    /// </summary>
    public interface IEditorEventReplaceSubscriber : IBaseEditorSubscriber
    {
        /// <summary>
        /// Handle active situations including event replace
        /// </summary>
        /// <param name="view">view</param>
        void ReplaceEvent(IView view);
    }
}
