using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// IEditorOpenWatcher
    /// </summary>
    public interface IEditorOpenWatcher : IBaseEditorSubscriber
    {
        /// <summary>
        /// Handle active situations including event replace
        /// </summary>
        /// <param name="view">view</param>
        void OnViewOpened(IView view);
    }
}
