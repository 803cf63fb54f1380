// Written for this build: the family's interface of an editor subscriber that replaces events (not shipped; only the members its callers use).
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher
{
    public interface IBaseEditorEventReplaceSubscriber
    {
        /// <summary>Rewires the events of the view's controls for the subscriber.</summary>
        void ReplaceEvent(PELTELOR.ElreVia.Core.Views.IView view);
    }
}
